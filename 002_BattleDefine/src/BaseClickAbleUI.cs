using UnityEngine;

/// <summary>
/// タップできるアイコン類の基底クラス
/// </summary>
public class BaseClickAbleUI : MonoBehaviour
{
}

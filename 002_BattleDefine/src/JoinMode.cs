using UnityEngine;

/// <summary>
/// ルームの入り方
/// </summary>
public enum JoinMode : byte
{
    /// <summary>
    /// Photon仕様のデフォルトの入場方法
    /// </summary>
    Default = 0,

    /// <summary>
    /// ルームが存在する場合ルームに参加、存在しない場合は新規でルームを作り参加する
    /// </summary>
    CreateIfNotExists = 1,

    /// <summary>
    /// ルームに参加、または再参加する
    /// </summary>
    JoinOrRejoin = 2,

    /// <summary>
    /// ルームに参加, 存在しない場合は参加失敗
    /// </summary>
    RejoinOnly = 3,
}

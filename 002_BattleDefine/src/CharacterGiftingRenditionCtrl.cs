/*
 * Offers DoRendition, which takes callbacks for opening and closing the gifting rendition.
 */
using System;
using UnityEngine;

public class CharacterGiftingRenditionCtrl : MonoBehaviour
{
    public void DoRendition(Action a_OpenGiftingRendition, Action a_CloseGiftingRendition)
    {
    }
}

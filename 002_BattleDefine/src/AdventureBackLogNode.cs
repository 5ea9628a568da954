/*
 * Fills one backlog row from a parsed message. Init chooses name visibility, talker and text
 * colours and the voice button by talker kind. It then hands the lines to SetMessageLines, which
 * writes each line into one of three paired text and ruby slots. A line's ruby strings already
 * carry their leading padding from parsing, so they are simply joined. PlayVoice reads the source
 * and key that Init stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdventureBackLogNode : MonoBehaviour
{
	[SerializeField]
	private GameObject m_NameObject = null;

	[SerializeField]
    private Text m_NameText = null;

    [SerializeField]
    private UiOutline2D m_NameTextOutline = null;

    [SerializeField]
    private Image m_NameBGImage = null;

	[SerializeField]
    private ButtonCtrl m_PlayVoiceButton = null;
	/// <summary>
	/// Set only when both a source name and a voice key are given; PlayVoice reads them.
	/// </summary>
	private string			m_VoiceSourceName;
	private string			m_VoiceKey;

    [SerializeField]
    private Color[] m_TalkerColor = new Color[2];
    [SerializeField]
    private Color[] m_TextColor = new Color[2];

    [SerializeField]
    private Text[] m_MessageTexts = new Text[3];

    [SerializeField]
    private Text[] m_RubyTexts = new Text[3];

    public void Init(ScriptCommandConst.Talker talker, string talkerName, List<ScriptCommandMessageAction.SubTextLine> message, string sourceName, string voiceKey)
	{
		// Non-monologue rows show the name box only for a non-empty name, tint it by the talker's
		// index into m_TalkerColor, and use text colour 0; monologue rows hide the name and voice
		// button and use text colour 1.
		if (talker != ScriptCommandConst.Talker.monologue)
		{
			this.m_NameObject.SetActive(!string.IsNullOrEmpty(talkerName));
            this.m_NameText.text = talkerName;
            this.m_NameBGImage.color = this.m_TalkerColor[(int)talker];
            this.m_NameTextOutline.Color = this.m_TalkerColor[(int)talker];
            for (int i = 0; i < 3; ++i)
			{
                this.m_MessageTexts[i].color = this.m_TextColor[0];
                this.m_RubyTexts[i].color = this.m_TextColor[0];
            }
			// The button is hidden unless both strings are present; otherwise a click calls
			// PlayVoice with the stored pair.
			if(string.IsNullOrEmpty(sourceName) || string.IsNullOrEmpty(voiceKey))
				this.m_PlayVoiceButton.gameObject.SetActive(false);
			else
			{
				this.m_VoiceKey = voiceKey;
				this.m_VoiceSourceName = sourceName;
				this.m_PlayVoiceButton.SetOnPointerClickCallback(PlayVoice);
			}
        }
		else
		{
			this.m_NameObject.SetActive(false);
            this.m_NameText.text = string.Empty;
            for (int i = 0; i < 3; ++i)
			{
                this.m_MessageTexts[i].color = this.m_TextColor[1];
                this.m_RubyTexts[i].color = this.m_TextColor[1];
            }
            this.m_PlayVoiceButton.gameObject.SetActive(false);
		}

		SetMessageLines(message);
	}
	
	private void SetMessageLines(List<ScriptCommandMessageAction.SubTextLine> message)
	{
		// バックログ処理なのでルビとテキストは同じ位置に表示したいため、位置調整はUIで処理
		for (int i = 0; i < message.Count; ++i)
		{
			var messageString = string.Empty;

			// A line's text and ruby slots are activated only when it has at least one base
			// segment; slot i serves line i.
			for (int j = 0; j < message[i]._BaseList.Count; ++j)
			{
                this.m_MessageTexts[i].gameObject.SetActive(true);
                this.m_RubyTexts[i].gameObject.SetActive(true);
                messageString += message[i]._BaseList[j].Text;
			}
            this.m_MessageTexts[i].text = messageString;
		}

        for (int i = 0; i < message.Count; ++i)
        {
            var rubyList = string.Empty;
            for (int j = 0; j < message[i]._RubyList.Count; ++j)
            {
				// Null entries stand for base segments that had no ruby, so they add nothing.
				if (message[i]._RubyList[j] == null || string.IsNullOrEmpty(message[i]._RubyList[j].Text))
					continue;

				rubyList += message[i]._RubyList[j].Text;
            }
            this.m_RubyTexts[i].text = rubyList;
        }
    }

    void PlayVoice()
    {
		// StopAllVoice is called before PlayVoice only when IsPlayingAnyVoice reports a voice.
		if(SA.m_SoundManagerCtrl.IsPlayingAnyVoice())
        	SA.m_SoundManagerCtrl.StopAllVoice();
        SA.m_SoundManagerCtrl.PlayVoice(this.m_VoiceSourceName, this.m_VoiceKey, 1f, 1f);
    }
}

// Stand-in for CriAtomSource, CriAtomExPlayer and CriAtomExPlayback (CRIWARE ADX2 sound): takes play and stop requests and reports their state; nothing sounds.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
	}

	public string cueSheet;
	public float volume = 1f;
	public float pitch;
	public bool loop;

	CriAtomExPlayer m_player;
	CriAtomExPlayback m_lastPlayback;

	public CriAtomExPlayer player
	{
		get
		{
			// A copy made by Instantiate gets a player of its own.
			if (m_player == null || m_player.owner != this)
			{
				m_player = new CriAtomExPlayer(this);
				m_lastPlayback = default(CriAtomExPlayback);
			}
			return m_player;
		}
	}

	public Status status
	{
		get
		{
			if (m_player == null || m_player.owner != this) return Status.Stop;
			if (m_lastPlayback.GetStatus() == CriAtomExPlayback.Status.Playing) return Status.Playing;
			return m_lastPlayback.WasPlayed ? Status.PlayEnd : Status.Stop;
		}
	}

	public CriAtomExPlayback Play(string cueName)
	{
		m_lastPlayback = player.Start(loop);
		return m_lastPlayback;
	}

	public void Stop()
	{
		player.Stop();
		m_lastPlayback = default(CriAtomExPlayback);
	}

	public void Pause(bool sw)
	{
		player.Pause(sw);
	}

	public bool IsPaused()
	{
		return player.IsPaused();
	}
}

public class CriAtomExPlayer
{
	internal readonly CriAtomSource owner;

	internal CriAtomExPlayer(CriAtomSource owner)
	{
		this.owner = owner;
	}

	readonly System.Collections.Generic.List<CriAtomExPlayback.Voice> m_voices = new System.Collections.Generic.List<CriAtomExPlayback.Voice>();

	public void AttachFader()
	{
	}

	public void SetFadeOutTime(int ms)
	{
	}

	public void Loop(bool sw)
	{
		foreach (CriAtomExPlayback.Voice voice in m_voices) voice.loop = sw;
	}

	internal CriAtomExPlayback Start(bool loop)
	{
		m_voices.RemoveAll(v => new CriAtomExPlayback(v).GetStatus() == CriAtomExPlayback.Status.Removed);
		CriAtomExPlayback.Voice voice = new CriAtomExPlayback.Voice(loop);
		voice.paused = m_paused;
		m_voices.Add(voice);
		return new CriAtomExPlayback(voice);
	}

	bool m_paused;

	// A paused cue does not reach its end; it ends at the frame after it is resumed.
	internal void Pause(bool sw)
	{
		m_paused = sw;
		foreach (CriAtomExPlayback.Voice voice in m_voices)
		{
			voice.paused = sw;
			if (!sw) voice.startFrame = Time.frameCount;
		}
	}

	internal bool IsPaused()
	{
		return m_paused;
	}

	// The fade-out is not waited for: the voices stop at once.
	internal void Stop()
	{
		foreach (CriAtomExPlayback.Voice voice in m_voices) voice.stopped = true;
		m_voices.Clear();
	}
}

public struct CriAtomExPlayback
{
	public enum Status
	{
		Playing,
		Removed,
	}

	// One started cue. Cue lengths are not known, so a cue that does not loop ends at the frame after it started.
	internal class Voice
	{
		internal int startFrame;
		internal bool loop;
		internal bool stopped;
		internal bool paused;

		internal Voice(bool loop)
		{
			this.loop = loop;
			startFrame = Time.frameCount;
		}
	}

	readonly Voice m_voice;

	internal CriAtomExPlayback(Voice voice)
	{
		m_voice = voice;
	}

	internal bool WasPlayed { get { return m_voice != null && !m_voice.stopped; } }

	public Status GetStatus()
	{
		if (m_voice == null || m_voice.stopped) return Status.Removed;
		if (!m_voice.loop && !m_voice.paused && Time.frameCount > m_voice.startFrame) return Status.Removed;
		return Status.Playing;
	}

	public void Stop()
	{
		if (m_voice != null) m_voice.stopped = true;
	}
}

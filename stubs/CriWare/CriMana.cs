// Stand-in for CriMana.Player and CriManaMovieController (CRIWARE Sofdec movie): takes a movie file and play requests and reports the state; nothing is shown.
using UnityEngine;

namespace CriMana
{
	public class Player
	{
		public enum Status
		{
			Stop,
			Ready,
			Playing,
			PlayEnd,
			Error,
		}

		string m_path;
		Status m_status = Status.Stop;
		int m_playFrame;
		bool m_paused;

		// A movie's length is not known, so a playing movie ends at the frame after it started; a missing file is an error.
		public Status status
		{
			get
			{
				if (m_status == Status.Playing && !m_paused && Time.frameCount > m_playFrame) m_status = Status.PlayEnd;
				return m_status;
			}
		}

		// The first frame counts as decoded once the movie plays.
		public bool isFrameAvailable { get { Status s = status; return s == Status.Playing || s == Status.PlayEnd; } }

		public void SetFile(CriFsBinder binder, string moviePath)
		{
			m_path = moviePath;
		}

		public void CreateRendererResource(int width, int height, bool alpha)
		{
		}

		public void Prepare()
		{
			m_status = Status.Ready;
		}

		public void SetVolume(float volume)
		{
		}

		internal void Start()
		{
			string path = m_path;
			if (!string.IsNullOrEmpty(path) && !System.IO.Path.IsPathRooted(path)) path = System.IO.Path.Combine(CriWare.streamingAssetsPath, path);
			if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
			{
				m_status = Status.Error;
				return;
			}
			m_status = Status.Playing;
			m_playFrame = Time.frameCount;
		}

		internal void Stop()
		{
			m_status = Status.Stop;
		}

		// A paused movie does not reach its end; it ends at the frame after it is resumed.
		internal void Pause(bool sw)
		{
			m_paused = sw;
			if (!sw) m_playFrame = Time.frameCount;
		}
	}
}

public class CriManaMovieController : MonoBehaviour
{
	readonly CriMana.Player m_player = new CriMana.Player();

	public CriMana.Player player { get { return m_player; } }

	public void Play()
	{
		m_player.Start();
	}

	public void Stop()
	{
		m_player.Stop();
	}

	public void Pause(bool sw)
	{
		m_player.Pause(sw);
	}
}

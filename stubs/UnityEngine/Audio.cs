// Stand-in for Unity's audio: clips are silent placeholders with a length; an AudioSource records
// what it plays and counts as playing until the clip's length has passed on the simulated clock.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length = 1f;
		public float length => m_Length;
		public static AudioClip Create(string name, float length) => new AudioClip { name = name, m_Length = length };
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		float startedAt = float.NegativeInfinity;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool isPlaying => m_Clip != null && isActiveAndEnabled && (loop ? startedAt <= Time.time : Time.time < startedAt + m_Clip.length);
		public void Play() { startedAt = Time.time; if (m_Clip != null) Debug.Log("[audio] " + name + " plays " + m_Clip.name); }
		public void Stop() => startedAt = float.NegativeInfinity;
		public void Pause() => Stop();
		public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot != null) Debug.Log("[audio] " + name + " plays " + oneShot.name); }
	}
}

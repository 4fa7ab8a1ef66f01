using UnityEngine;

/// <summary>
/// Plays a frog's own sounds: footsteps, farts (from the point asked) and the slip when it gets
/// up. It sits on the frog's character, plays a random clip of each list through its audio
/// sources, or the source's own clip when the list is empty, and stays silent when its frog's
/// sounds are disabled. Without sources of its own it takes them from the frog's sound prefab
/// (fjFrogData.twoDSounds for a player, threeDSounds for an NPC), placed under it.
/// </summary>
[System.Serializable]
public class fjFrogSoundPlayer : MonoBehaviour
{
	public AudioSource footSource;		// footsteps
	public AudioSource bodySource;		// farts and slips
	public AudioClip[] footSteps;
	public AudioClip[] farts;
	public AudioClip[] slipUps;

	protected fjFrogData frogData;
	protected bool hasSources;
	protected bool sourcesSearched;		// sources are looked for once, at the first sound

	public virtual void footStep(float volume)
	{
		if (!CanPlay()) return;
		Play(footSource, footSteps, volume);
	}

	public virtual void playFart(Transform fartTransform)
	{
		if (!CanPlay()) return;
		// A source on its own object is moved to the fart point; one on the character stays.
		if (fartTransform && bodySource && bodySource.gameObject != gameObject)
			bodySource.transform.position = fartTransform.position;
		Play(bodySource, farts, 1.0f);
	}

	public virtual void playSlipUp()
	{
		if (!CanPlay()) return;
		Play(bodySource, slipUps, 1.0f);
	}

	protected virtual bool CanPlay()
	{
		if (!frogData) frogData = gameObject.GetComponentInParent<fjFrogData>();
		if (frogData && !frogData.enableSounds) return false;
		if (!sourcesSearched) FindSources();
		return hasSources;
	}

	protected virtual void FindSources()
	{
		sourcesSearched = true;
		AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
		if (sources.Length == 0 && frogData)
		{
			GameObject soundPrefab = frogData.isNPC ? frogData.threeDSounds : frogData.twoDSounds;
			if (soundPrefab)
			{
				GameObject sounds = Instantiate(soundPrefab, transform.position, transform.rotation) as GameObject;
				sounds.transform.parent = transform;
				sources = sounds.GetComponentsInChildren<AudioSource>();
			}
		}
		if (sources.Length > 0)
		{
			if (!footSource) footSource = sources[0];
			if (!bodySource) bodySource = sources.Length > 1 ? sources[1] : sources[0];
		}
		hasSources = footSource || bodySource;
	}

	protected virtual void Play(AudioSource source, AudioClip[] clips, float volume)
	{
		if (!source) return;
		if (clips != null && clips.Length > 0)
		{
			AudioClip clip = clips[Random.Range(0, clips.Length)];
			if (clip)
			{
				source.PlayOneShot(clip, volume);
				return;
			}
		}
		if (source.clip)
		{
			source.volume = volume;
			source.Play();
		}
	}
}

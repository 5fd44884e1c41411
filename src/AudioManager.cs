using UnityEngine;

/// <summary>
/// Applies the saved volumes (PlayerPrefs "volumeMusic" and "volumeSFX", 0 to 100, written by
/// Options) to an object's audio source, with the same scalers as Options.updateVolume. A key
/// that was never saved reads as 0, as Options reads it, until Options restores the defaults.
/// </summary>
[System.Serializable]
public class AudioManager : MonoBehaviour
{
	private float musicVolumeScaler = 0.5f;
	private float sfxVolumeScaler = 1;

	public virtual void UpdateVolumeOnMusic(GameObject go)
	{
		go.audio.volume = musicVolumeScaler * (PlayerPrefs.GetFloat("volumeMusic") / 100);
	}

	public virtual void UpdateVolumeOnSfx(GameObject go)
	{
		go.audio.volume = sfxVolumeScaler * (PlayerPrefs.GetFloat("volumeSFX") / 100);
	}
}

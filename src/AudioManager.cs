/*
 * Central sound player that stores itself in a static field and sends each request to one of three
 * AudioSources taken from its first three child objects: one for music, one for effects and one
 * for snoring. EnableMusic and EnableEffects mute those sources and also set flags. The UI methods
 * near the top check those flags, while the prop and character methods depend on the mute alone.
 * Effects start in one of two ways: PlayOneShot layers over whatever is playing, while assigning
 * clip and calling Play replaces the clip currently set on the effects source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this with no duplicate check, so callers reach whichever AudioManager woke
	/// last. Any caller that reads it before this Awake runs gets null.
	/// </summary>
	public static AudioManager Instance;

	/// <summary>
	/// Clips are filled in the Inspector. Each Play method below plays one of them, or picks one of
	/// two at random.
	/// </summary>
	public AudioClip defaultButtonClick;
	public AudioClip itemBoughtSound;
	public AudioClip itemLockedSound;
	public AudioClip lightOnOffSound;
	public AudioClip assetEquipedSound;
	public AudioClip toggleSound;
	public AudioClip assetBrowsingSound;
	public AudioClip spinSound;
	public AudioClip shoppingSound;
	public AudioClip windSound;
	public AudioClip stomachHit;
	public AudioClip headHit;
	public AudioClip legHit;


	public AudioClip baloonPop;
	public AudioClip carpetHit;
	public AudioClip wallHit;
	public AudioClip windowHit;
	public AudioClip bedingHit;
	public AudioClip bucketHit;
	public AudioClip tableHit;
	public AudioClip toaletDoorHit;
	public AudioClip characterFallingAudio;
	public AudioClip characterHitTheFloorAudio;

	public AudioClip miniGameButtonEnteringSound;
	public AudioClip foamPop;
	public AudioClip spinningDoneSound;
	/// <summary>
	/// These clips belong to the character. BooAnimatorScript forwards its animation events to the
	/// matching Play_ methods here.
	/// </summary>
	[Header("Character Sounds")]
	public AudioClip _iddle2_Sound0;
	public AudioClip _iddle2_Sound1;
	public AudioClip _iddle2_Sound2;
	public AudioClip _gladan3_Sound0;
	public AudioClip _gladan3_Sound1;
	public AudioClip _gladan3_Sound2;
	public AudioClip _gladan3_Sound3;
	public AudioClip _wcIddle_Sound0;
	public AudioClip _wcIddle_Sound1;
	public AudioClip _wcIddle_Sound2;
	public AudioClip _wcIddle_Sound3;
	public AudioClip _spavaIddle_Sound0;
	public AudioClip _spavaIddle1_Sound0;
	public AudioClip _spavaIddle1_Sound1;
	public AudioClip _iddlePrazno_Sound0;
	public AudioClip _udaracUglavuPada_Sound0;
	public AudioClip _udaracStomak_Sound0;
	public AudioClip _udaracStomak_Sound1;
	public AudioClip _udaracGlava_Sound0;
	public AudioClip _udaracGlava_Sound1;
	public AudioClip _udaracGlava2_Sound0;
	public AudioClip _udaracGlava2_Sound1;
	public AudioClip _udaracNogaD_Sound0;
	public AudioClip _udaracNogaD2_Sound0;
	public AudioClip _udaracNogaL_Sound0;
	public AudioClip _udaracNogaL2_Sound0;
	public AudioClip _mazenje_Sound0;
	public AudioClip _jedePocetna_Sound0;
	public AudioClip _jedeGlavna_Sound0;
	public AudioClip _neceJede_Sound0;
	public AudioClip _iddle4_Sound0;
	public AudioClip _assetsKape_Sound0;
	public AudioClip _assetsKupi_Sound0;
	public AudioClip _assetsPresvlacenje_Sound0;
	public AudioClip _assetsPresvlacenje_Sound1;
	public AudioClip _wcIddle1_Sound0;
	public AudioClip _wcIddle1_Sound1;
	public AudioClip _wcIddle1_Sound2;
	public AudioClip _kupanjeIddle_Sound0;
	public AudioClip _kupanjac_Sound0;
	public AudioClip _spGlavno_Hrkanje;


	/// <summary>
	/// Found by child index in Awake rather than assigned in the Inspector.
	/// </summary>
	private AudioSource musicAsrc;
	/// <summary>
	/// Public so other scripts can reach these sources, but hidden in the Inspector because Awake
	/// overwrites them anyway.
	/// </summary>
	[HideInInspector]
	public AudioSource effectsAsrc, snoringAsrc;

	/// <summary>
	/// Both start false, so the gated effect methods stay silent and PlayShoppingSound does nothing
	/// until EnableEffects(true) and EnableMusic(true) are called.
	/// </summary>
	bool musicEnabled, effectsEnabled;

	void Awake()
	{
		Instance = this;
		// Child order is required: child 0 must hold the music source, child 1 the effects source
		// and child 2 the snoring source. Reordering the hierarchy swaps their roles, and a child
		// without an AudioSource leaves its field null.
		musicAsrc = transform.GetChild(0).GetComponent<AudioSource>();
		effectsAsrc = transform.GetChild(1).GetComponent<AudioSource>();
		snoringAsrc = transform.GetChild(2).GetComponent<AudioSource>();
	}

	/// <summary>
	/// Each method in this group plays its clip as a one-shot only while effectsEnabled is true, so
	/// quick repeated clicks overlap instead of cutting each other off.
	/// </summary>
	public void PlayClickSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(defaultButtonClick);
		}
	}

	public void PlayItemBoughtSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(itemBoughtSound);
		}
	}

	public void PlayItemLockedtSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(itemLockedSound);
		}
	}

	public void PlayLightSwitchSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(lightOnOffSound);
		}
	}

	public void PlayAssetEquipedSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(assetEquipedSound);
		}
	}

	public void PlayToggleSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(toggleSound);
		}
	}
	public void PlayAssetBrowsingSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(assetBrowsingSound);
		}
	}

	public void PlaySpinSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(spinSound);
		}
	}

	public void PlayWindSound()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(windSound);
		}
	}

	public void PlayStomachHit()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(stomachHit);
		}
	}

	public void PlayHeadhHit()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(headHit);
		}
	}

	public void PlayLegHit()
	{
		if (effectsEnabled)
		{
			effectsAsrc.PlayOneShot(legHit);
		}
	}

	public void PlayShoppingSound()
	{
		// Starts the looping shop track only when music is enabled and the music source is idle,
		// so repeat calls while it plays do not restart it. When music is disabled, nothing is
		// queued for later.
		if (musicEnabled && !musicAsrc.isPlaying)
		{
			musicAsrc.clip = shoppingSound;
			musicAsrc.loop = true;
			musicAsrc.Play();
		}
	}

	public void StopShoppingSound()
	{
		// Runs whatever musicEnabled says. Clearing loop before Stop means a later Play of another
		// clip on this source does not inherit the loop flag.
		musicAsrc.loop = false;
		musicAsrc.Stop();
	}

	/// <summary>
	/// From here on, methods skip the effectsEnabled check. When effects are off, they are silenced
	/// only by the mute that EnableEffects puts on the source.
	/// </summary>
	public void PlayFoamPop()
	{
		effectsAsrc.PlayOneShot(foamPop);
	}

	public void EnableMusic(bool isEnabled)
	{
		// Mutes rather than stops, so a looping track keeps playing silently and is heard again as
		// soon as music is re-enabled.
		musicAsrc.mute = !isEnabled;
		musicEnabled = isEnabled;
	}

	public void EnableEffects(bool isEnabled)
	{
		// The snoring source shares the effects switch, so one toggle silences both.
		snoringAsrc.mute = effectsAsrc.mute = !isEnabled;
		effectsEnabled = isEnabled;
	}

	public void PlayBaloonPop()
	{
		effectsAsrc.PlayOneShot(baloonPop);
	}

	public void PlayCarpetHit()
	{
		effectsAsrc.PlayOneShot(carpetHit);
	}

	public void PlayWallHit()
	{
		effectsAsrc.PlayOneShot(wallHit);
	}

	public void PlayWindowHit()
	{
		effectsAsrc.PlayOneShot(windowHit);
	}

	public void PlayBedingHit()
	{
		effectsAsrc.PlayOneShot(bedingHit);
	}

	public void PlayBucketHit()
	{
		effectsAsrc.PlayOneShot(bucketHit);
	}

	public void PlayTableHit()
	{
		effectsAsrc.PlayOneShot(tableHit);
	}

	public void PlayToaletDoorHit()
	{
		effectsAsrc.PlayOneShot(toaletDoorHit);
	}

	public void PlayMiniGameButtonSound()
	{
		effectsAsrc.PlayOneShot(miniGameButtonEnteringSound);
	}

	public void PlaySpinningDoneSound()
	{
		effectsAsrc.PlayOneShot(spinningDoneSound);
	}

	public void Play_iddle2_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._iddle2_Sound0);
	}

	public void Play_iddle2_Sound1() 
	{
		effectsAsrc.PlayOneShot(this._iddle2_Sound1);
	}

	public void Play_iddle2_Sound2() 
	{
		effectsAsrc.PlayOneShot(this._iddle2_Sound2);
	}


	public void Play_gladan3_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._gladan3_Sound0);
	}


	public void Play_gladan3_Sound1() 
	{
		effectsAsrc.PlayOneShot(this._gladan3_Sound1);
	}


	public void Play_gladan3_Sound2() 
	{
		effectsAsrc.PlayOneShot(this._gladan3_Sound2);
	}


	public void Play_gladan3_Sound3() 
	{
		effectsAsrc.PlayOneShot(this._gladan3_Sound3);
	}


	public void Play_wcIddle_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle_Sound0);
	}


	public void Play_wcIddle_Sound1() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle_Sound1);
	}


	public void Play_wcIddle_Sound2() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle_Sound2);
	}


	public void Play_wcIddle_Sound3() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle_Sound3);
	}


	public void Play_spavaIddle_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._spavaIddle_Sound0);
	}


	public void Play_spavaIddle1_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._spavaIddle1_Sound0);
	}


	public void Play_spavaIddle1_Sound1() 
	{
		effectsAsrc.PlayOneShot(this._spavaIddle1_Sound1);
	}


	public void Play_iddlePrazno_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._iddlePrazno_Sound0);
	}


	public void Play_udaracUglavuPada_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._udaracUglavuPada_Sound0);
	}


	public void Play_udaracStomak_Sound0() 
	{
		// Clearing loop first makes the hit play once even if the looping bath clip was the last
		// one assigned, and assigning clip then calling Play replaces that clip.
		effectsAsrc.loop = false;
		// Random.Range with int arguments excludes the upper bound, so this returns 0 or 1 and
		// each of the two clips is chosen about half the time.
		if (Random.Range(0, 2) == 0)
		{
			effectsAsrc.clip = this._udaracStomak_Sound0;
			effectsAsrc.Play();
		}
		else
		{
			effectsAsrc.clip = this._udaracStomak_Sound1;
			effectsAsrc.Play();
		}
	}


	public void Play_udaracGlava_Sound0() 
	{
		effectsAsrc.loop = false;
		if (Random.Range(0, 2) == 0)
		{
			effectsAsrc.clip = this._udaracGlava_Sound0;
			effectsAsrc.Play();
		}
		else
		{
			effectsAsrc.clip = this._udaracGlava_Sound1;
			effectsAsrc.Play();
		}
	}


	public void Play_udaracGlava2_Sound0() 
	{
		effectsAsrc.loop = false;
		if (Random.Range(0, 2) == 0)
		{
			effectsAsrc.clip = this._udaracGlava2_Sound0;
			effectsAsrc.Play();
		}
		else
		{
			effectsAsrc.clip = this._udaracGlava2_Sound1;
			effectsAsrc.Play();
		}
	}

	public void Play_udaracNogaD_Sound0() 
	{
		// Uses clip and Play instead of PlayOneShot, so starting this cuts off the clip previously
		// assigned to the effects source.
		effectsAsrc.loop = false;
		effectsAsrc.clip = this._udaracNogaD_Sound0;
		effectsAsrc.Play();
	}


	public void Play_udaracNogaD2_Sound0() 
	{
		effectsAsrc.loop = false;
		effectsAsrc.clip = this._udaracNogaD2_Sound0;
		effectsAsrc.Play();
	}


	public void Play_udaracNogaL_Sound0() 
	{
		effectsAsrc.loop = false;
		effectsAsrc.clip = this._udaracNogaL_Sound0;
		effectsAsrc.Play();
	}


	public void Play_udaracNogaL2_Sound0() 
	{
		effectsAsrc.loop = false;
		effectsAsrc.clip = this._udaracNogaL2_Sound0;
		effectsAsrc.Play();
	}


	public void Play_mazenje_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._mazenje_Sound0);
	}


	public void Play_jedePocetna_Sound0() 
	{
		// This also replaces the assigned clip, unlike the eating and refusal sounds below, which
		// layer as one-shots.
		effectsAsrc.loop = false;
		effectsAsrc.clip = this._jedePocetna_Sound0;
		effectsAsrc.Play();
	}


	public void Play_jedeGlavna_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._jedeGlavna_Sound0);
	}


	public void Play_neceJede_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._neceJede_Sound0);
	}


	public void Play_iddle4_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._iddle4_Sound0);
	}


	public void Play_assetsKape_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._assetsKape_Sound0);
	}


	public void Play_assetsKupi_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._assetsKupi_Sound0);
	}


	public void Play_assetsPresvlacenje_Sound0() 
	{
		effectsAsrc.loop = false;
		// Same even random choice as the hit sounds, here between the two changing clips.
		if (Random.Range(0, 2) == 0)
		{
			effectsAsrc.clip = this._assetsPresvlacenje_Sound0;
			effectsAsrc.Play();
		}
		else
		{
			effectsAsrc.clip = this._assetsPresvlacenje_Sound1;
			effectsAsrc.Play();
		}
	}


	public void Play_wcIddle1_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle1_Sound0);
	}


	public void Play_wcIddle1_Sound1() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle1_Sound1);
	}


	public void Play_wcIddle1_Sound2() 
	{
		effectsAsrc.PlayOneShot(this._wcIddle1_Sound2);
	}


	public void Play_kupanjeIddle_Sound0()
	{
		// This leaves effectsAsrc looping until Stop_kupanjeIddle_Sound0, or until another clip is
		// started with clip and Play, which clears the flag first.
		effectsAsrc.loop = true;
		effectsAsrc.clip = this._kupanjeIddle_Sound0;
		effectsAsrc.Play();
	}

	public void Stop_kupanjeIddle_Sound0()
    {
		// Ends the bath loop. Because loop is cleared, the next clip assigned to the source plays
		// once.
		effectsAsrc.loop = false;
		effectsAsrc.Stop();
    }

	public void Play_kupanjac_Sound0() 
	{
		effectsAsrc.PlayOneShot(this._kupanjac_Sound0);
	}


	public void Play_spGlavno_Sound0() 
	{
		// Plays on the separate snoring source, so clip-and-Play calls on the effects source
		// cannot cut it off. Nothing here sets loop, so whether it repeats depends on how that
		// source is configured.
		snoringAsrc.clip = this._spGlavno_Hrkanje;
		snoringAsrc.Play();
	}


	public void StopHrkanjeAudio() 
	{
		// Stops only the snoring source; music and effects keep playing.
		snoringAsrc.Stop();
	}

	public void Play_ClappingSound()
    {
		// Uses the same legHit clip as PlayLegHit, but without the effectsEnabled check.
		effectsAsrc.PlayOneShot(legHit);
	}

	public void Play_characterFallingAudio()
    {
		effectsAsrc.PlayOneShot(characterFallingAudio);
	}

	public void Play_characterHitTheFloorAudio()
	{
		effectsAsrc.PlayOneShot(characterHitTheFloorAudio);
	}
}

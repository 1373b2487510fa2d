/*
 * Slot that shows either a chosen powerup or a blank, and pops in with a delayed scale animation.
 * SetPowerup fills it from the global powerup database; MoveOn starts the animation, which Update
 * runs as a state machine.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PowerupSelected : UI_Selectable_Base
{
	[SerializeField] public CanvasGroup canvasGroup;
	[SerializeField] public GameObject blankGO;
	[SerializeField] public GameObject powerupGO;
	[SerializeField] public Image iconImage;

	[SerializeField] public GameObject[] scarcityGOs;
	[SerializeField] public TextMeshProUGUI powerupName;

	[SerializeField] public AnimationCurve moveOnAnimCurve;
	[SerializeField] public AnimationCurve moveOffAnimCurve;
	[SerializeField] public float moveOnTimerMax;
	[SerializeField] public float moveOffTimerMax;

	/// <summary>
	/// MoveOn sets this to 1; Update moves it to 2 after the delay and to 3 when the curve ends.
	/// </summary>
	int state; // 0 off
	float timer;
	float timerMax;
	bool isOn;

	public void Awake()
	{
		state = 0;
		isOn = false;
	}

	public void SetPowerup( int index )
	{
		blankGO.SetActive( false );
		powerupGO.SetActive( true );

		// GetItem gives null for an out-of-range index, so index must be valid. scarcityGOs needs
		// at least 3 entries, and only the one matching the scarcity value is shown.
		PowerupDatabaseItem item = GlobalDatabase.GetAsset().powerupDatabase.GetItem( index );
		iconImage.sprite = item.iconSprite;

		int scarcity = (int)item.scarcity;
		for ( int i = 0; i < 3; i++ )
		{
			scarcityGOs[i].SetActive( i == scarcity );
		}

		powerupName.text = item.GetDisplayName();
	}

	public void SetBlank()
	{
		blankGO.SetActive( true );
		powerupGO.SetActive( false );
	}

	/// <summary>
	/// Example: MoveOn(0.5) with moveOnTimerMax 0.3 keeps the slot at scale 0 for 0.5 s, then grows
	/// it along moveOnAnimCurve for 0.3 s.
	/// </summary>
	public void MoveOn( float delay )
	{
		state = 1;
		timer = delay;
		timerMax = moveOnTimerMax;

		isOn = true;
	}

	void Update()
	{
		

		if ( state == 1 )
		{
			timer -= Time.deltaTime;

			if ( timer <= 0 )
			{
				timer = 0;
				state = 2;
			}

			// Held at zero scale so the slot stays hidden until its delay ends.
			transform.localScale = new Vector3( 0, 0, 0 );
		}
		else if ( state == 2 )
		{
			timer += Time.deltaTime;

			if ( timer >= timerMax )
			{
				timer = timerMax;
				state = 3;
			}

			float f = TNUtils.ScaleTo( 0, 1, 0, timerMax, timer );
			float scale = moveOnAnimCurve.Evaluate( f );
			transform.localScale = new Vector3( scale, scale, scale );
		}
		else if ( state == 5 )
		{
			timer -= Time.deltaTime;

			if ( timer <= 0 )
			{
				timer = 0;
				state = 6;
			}
		}
		else if ( state == 6 )
		{
			timer += Time.deltaTime;

			if ( timer >= timerMax )
			{
				timer = timerMax;
				state = 2;
			}

			float f = TNUtils.ScaleTo( 0, 1, 0, timerMax, timer );
			float scale = moveOffAnimCurve.Evaluate( f );
			transform.localScale = new Vector3( scale, scale, scale );

			if ( state == 2 )
			{
				timer = 0;
				timerMax = moveOnTimerMax;
			}
		}
	}

}

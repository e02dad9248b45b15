/*
 * Runs the shower scene. On enable it skins the bath from the saved inventory choice, spawns new
 * head, body and tub foam copies into static fields, and records the rest positions of the sponge
 * and pipe. Update turns mouse presses into drags: the sponge moves freely, and the pipe moves
 * only sideways. The first pipe drag starts the water, the sounds and the kupanjePocetna
 * animation. Releasing the pipe plays kupanjac and schedules SetDisposeFoamToFalse three seconds
 * later. That reset clears the foam and may show bonus coins and grant XP. Static fields let the
 * static methods reach the spawned objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowerRoomScript : MonoBehaviour {

	/// <summary>
	/// Awake sets this to the component itself, so a later instance replaces it.
	/// </summary>
	public static ShowerRoomScript Instance;

	public SpriteRenderer bucketFront;
	public SpriteRenderer bucketBack;
	public SpriteRenderer tiles;
	public SpriteRenderer bathFront;
	public SpriteRenderer bathBack;
	public SpriteRenderer walls;

	public Transform movingShowerPart;
	public Transform sponge;
	public GameObject waterEffect;

	public Transform headFoamParent;
	public GameObject headFoamPrefab;
	/// <summary>
	/// This is static so that the static reset and close methods can reach the copy spawned by the
	/// most recent OnEnable.
	/// </summary>
	static GameObject newHeadFoamPrefab;
	public Transform bodyFoamParent;
	public GameObject bodyFoamPrefab;
	static GameObject newBodyFoamPrefab;
	public Transform tubFoamParent;
	public GameObject tubFoamPrefab;
	static GameObject newTubFoamPrefab;
	/// <summary>
	/// Set when the pipe is released, and cleared by OnEnable and by SetDisposeFoamToFalse.
	/// </summary>
	public static bool disposeFoam;
	/// <summary>
	/// Only reset in this class. Update turns a positive value into a tub foam height of 0.0125 per
	/// unit, clamped at 1, so 80 units reach the top.
	/// </summary>
	public static int moveBathFoamUp;

	public GameObject waterSplash;
	static GameObject s_waterSplash;

	public static ParticleSystem bodyParticles;

	[Header("BonusCoins")]
	public static RectTransform[] s_bonusCoins;
	public static RectTransform s_coinsEndPos;
	public static RectTransform s_coinsStartPos;

	bool inited = false;

	AudioSource asrc;

	void Awake(){
		Instance = this;
	}
	void Start(){
		asrc = GetComponent<AudioSource>();
		// A stored musicOn of 0 unmutes this source, and any other value mutes it.
		if(PlayerPrefs.GetInt("musicOn") == 0)
		{
			asrc.mute = false;
		}
		else
		{
			asrc.mute = true;
		}
	}
	void OnEnable(){
		waterEffect.SetActive(false);
		// One saved index, keyed by the bath object's name, selects the entry in all four bath and
		// bucket sprite arrays, so those arrays must stay aligned.
		int tmpIndex = PlayerPrefs.GetInt(InventoryManager.Instance.toalet_bathFront.name);
		bucketBack.sprite = InventoryManager.Instance.toalet_bucketBacks[tmpIndex];
		bucketFront.sprite = InventoryManager.Instance.toalet_bucketFronts[tmpIndex];
		bathFront.sprite = InventoryManager.Instance.toalet_bathFronts[tmpIndex];
		bathBack.sprite = InventoryManager.Instance.toalet_bathBacks[tmpIndex];
		tiles.sprite = InventoryManager.Instance.toalet_floorTile.sprite;
		walls.sprite = InventoryManager.Instance.toalet_wall.sprite;
		// Sprites whose name contains Royal keep their Animator on. Others turn it off and shrink
		// the first five children to zero scale, and the empty catch swallows any exception thrown
		// there.
		if(bathFront.sprite.name.Contains("Royal")){
			try{
					bathFront.GetComponent<Animator>().enabled = true;
			}
			catch{
			}
		}
		else
		{
			try{
				bathFront.GetComponent<Animator>().enabled = false;
				bathFront.transform.GetChild(0).localScale = Vector2.zero;
			bathFront.transform.GetChild(1).localScale = Vector2.zero;
			bathFront.transform.GetChild(2).localScale = Vector2.zero;
			bathFront.transform.GetChild(3).localScale = Vector2.zero;
			bathFront.transform.GetChild(4).localScale = Vector2.zero;
			}
			catch{
				Debug.Log("some values are hardcoded");
			}
		}
		// Each enable spawns new copies. CloseShoerRoom destroys the copies these static fields
		// point to, before the next enable overwrites them.
		newHeadFoamPrefab = Instantiate(headFoamPrefab) as GameObject;
		newHeadFoamPrefab.transform.SetParent(headFoamParent);
		newHeadFoamPrefab.transform.localRotation = Quaternion.identity;
		newHeadFoamPrefab.transform.localPosition = Vector3.zero;
		newHeadFoamPrefab.transform.localScale = Vector3.one;

		newBodyFoamPrefab = Instantiate(bodyFoamPrefab) as GameObject;
		newBodyFoamPrefab.transform.SetParent(bodyFoamParent);
		newBodyFoamPrefab.transform.localRotation = Quaternion.identity;
		newBodyFoamPrefab.transform.localPosition = Vector3.zero;
		newBodyFoamPrefab.transform.localScale = Vector3.one;

		newTubFoamPrefab = Instantiate(tubFoamPrefab) as GameObject;
		newTubFoamPrefab.transform.SetParent(tubFoamParent);
		newTubFoamPrefab.transform.localRotation = Quaternion.identity;
		newTubFoamPrefab.transform.localPosition = Vector3.zero;
		newTubFoamPrefab.transform.localScale = Vector3.one;

		// These are the rest positions that Update pulls the sponge and pipe back to when they are
		// not being dragged.
		defaultSpongePos = sponge.position;
		defaultPipePos = movingShowerPart.position;

		// While calledSecondAnim is true, the release branch in Update cannot fire until a pipe
		// drag clears it.
		calledSecondAnim = true;
		calledAnim = false;
		disposeFoam = false;
		moveBathFoamUp = 0;
		tmpYpos = 0.0f;
		bodyParticles = newBodyFoamPrefab.GetComponent<ParticleSystem>();

		s_waterSplash = waterSplash;
		activatedSomeFoam = false;
		s_waterSplash.SetActive(false);
		// The coin lookup runs once per component: children 0 and 1 of showerRoomMenu are the
		// start and end anchors, and children 2 to 6 are the five coins.
		if(!inited)
		{
			inited = true;
			s_bonusCoins = new RectTransform[5];
			var tmpTransform = LevelManagerScript.Instance.showerRoomMenu.transform;
			s_coinsStartPos = tmpTransform.GetChild(0).GetComponent<RectTransform>();
			s_coinsEndPos = tmpTransform.GetChild(1).GetComponent<RectTransform>();
			s_bonusCoins[0] = tmpTransform.GetChild(2).GetComponent<RectTransform>();
			s_bonusCoins[1] = tmpTransform.GetChild(3).GetComponent<RectTransform>();
			s_bonusCoins[2] = tmpTransform.GetChild(4).GetComponent<RectTransform>();
			s_bonusCoins[3] = tmpTransform.GetChild(5).GetComponent<RectTransform>();
			s_bonusCoins[4] = tmpTransform.GetChild(6).GetComponent<RectTransform>();
		}
		for(int i = 0; i < s_bonusCoins.Length; i++)
		{
			s_bonusCoins[i].gameObject.SetActive(false);
		}
		didShower = false;
	}

	bool calledAnim;
	bool calledSecondAnim;
	
	void Update(){
		if(Input.GetMouseButtonDown(0))
		{
			// Clearing the stored position makes the held-button branch treat its next frame as
			// the start of a new drag.
			oldTouchPositionsM[0] = null;
			hitSponge = false;
			hitPipe = false;
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				if(hit.collider.name == "Sponge"){
					hitSponge = true;
					// Grabbing the sponge while the WC level is below 0.99 arms the coin reward,
					// which the reset checks together with didShower.
					if(S_WCManager.currentWcLevel <0.99f){
						activateBonusCoins = true;
					}
					else
					{
						activateBonusCoins = false;
					}
				}
				else if(hit.collider.name == "Pipe"){
					hitPipe = true;
				}
			}
		}
		else if(Input.GetMouseButton(0))
		{
			Vector2? tempPosition = oldTouchPositionsM[0];
 
        	if (tempPosition == null)
        	{
				
            	oldTouchPositionsM[0] = Input.mousePosition;
            	oldTouchPositionsM[1] = null;
        	}
			if(hitSponge){
				ray = Camera.main.ScreenPointToRay (Input.mousePosition);

				// The mouse ray is projected to the sponge's current distance from the camera, and
				// only x and y are applied, so the depth stays unchanged.
				float tdist = Vector3.Distance(sponge.position, Camera.main.transform.position);
				Vector3 hitPoint = ray.GetPoint(tdist);
				
				sponge.position = new Vector3(hitPoint.x, hitPoint.y, sponge.position.z);
			}

			if(hitPipe){
				// The pipe follows the pointer only between 20% and 75% of the screen width; for
				// example, on a 1000-pixel screen that is x between 200 and 750, exclusive.
				if(Input.mousePosition.x > Screen.width*0.2f){
					if(Input.mousePosition.x < Screen.width*0.75f){
				ray = Camera.main.ScreenPointToRay (Input.mousePosition);

					float tdist = Vector3.Distance(movingShowerPart.position, Camera.main.transform.position);					
					Vector3 hitPoint = ray.GetPoint(tdist);
					
					movingShowerPart.position = new Vector3(hitPoint.x, movingShowerPart.position.y, movingShowerPart.position.z);


						// calledAnim limits the start actions to once per drag, and clearing
						// calledSecondAnim arms the release branch below.
						if(!calledAnim){
							calledAnim = true;
							calledSecondAnim = false;
							moveFoamUp = true;
							LevelManagerScript.characterAnimator.Play("kupanjePocetna");
							waterEffect.SetActive(true);
							asrc.Play();
							AudioManager.Instance.Play_kupanjeIddle_Sound0();
							stoppedShowerSound = false;
						}
					}
				}
			}
      		oldTouchPositionsM[0] = Input.mousePosition;

		}
		else if(Input.GetMouseButtonUp(0))
		{
			hitSponge = false;
			hitPipe = false;
      		oldTouchPositionsM[0] = null;
		}

		if(!hitSponge){
			// Every frame without a sponge drag, the sponge moves back toward its rest position by
			// up to 3 units.
			sponge.position = Vector3.MoveTowards(sponge.position, defaultSpongePos, 3);
		}
		if(!hitPipe){
			calledAnim = false;
			moveFoamUp = false;
			// This fires once after each pipe drag ends: the release animation plays, and foam
			// disposal stays on for three seconds before the reset.
			if(!calledSecondAnim){
				calledSecondAnim = true;
				
				LevelManagerScript.characterAnimator.Play("kupanjac");

				disposeFoam = true;
				Invoke("SetDisposeFoamToFalseWrapper",3f);
			}
			movingShowerPart.position = Vector3.MoveTowards(movingShowerPart.position, defaultPipePos, 3);

			// The water and the local audio are stopped on every frame without a pipe drag, while
			// the stoppedShowerSound guard ensures the AudioManager stop is sent once.
			waterEffect.SetActive(false);
			asrc.Stop();
			if(!stoppedShowerSound)
			{
				stoppedShowerSound = true;
				AudioManager.Instance.Stop_kupanjeIddle_Sound0();
			}
			
		}
		// While the pipe is dragged, the tub foam height follows moveBathFoamUp. Otherwise the
		// foam sinks toward zero at 0.35 units per second, and the counter resets once its world y
		// is below 0.01.
		if(moveFoamUp && moveBathFoamUp > 0){
			tmpYpos = moveBathFoamUp * 0.0125f;
			newTubFoamPrefab.transform.localPosition = new Vector3(0,Mathf.Clamp01(tmpYpos),0);
		}
		else{
			newTubFoamPrefab.transform.localPosition = Vector2.MoveTowards(newTubFoamPrefab.transform.localPosition, Vector2.zero, Time.deltaTime * 0.35f);
			if(newTubFoamPrefab.transform.position.y < 0.01f)
			{
				moveBathFoamUp = 0;
			}
		}
	}

	/// <summary>
	/// Invoke calls methods by name on this instance, so this wrapper forwards the call to the
	/// static reset.
	/// </summary>
	public void SetDisposeFoamToFalseWrapper(){
		SetDisposeFoamToFalse();
	}

	/// <summary>
	/// Calls ResetFoam on every child of the body and head foam copies, then moves the tub foam
	/// back, hides the splash and wcPercent, and clears the foam flags.
	/// </summary>
	public static void SetDisposeFoamToFalse(){
		disposeFoam = false;
		for(int i = 0; i < newBodyFoamPrefab.transform.childCount; i++){
			newBodyFoamPrefab.transform.GetChild(i).GetComponent<FoamScript>().ResetFoam();
		}
		for(int i = 0; i < newHeadFoamPrefab.transform.childCount; i++){
			newHeadFoamPrefab.transform.GetChild(i).GetComponent<FoamScript>().ResetFoam();
		}
		try{
			newTubFoamPrefab.transform.localPosition = Vector3.zero;
		}catch{
		}
		moveBathFoamUp = 0;
		tmpYpos = 0.0f;
		s_waterSplash.SetActive(false);
		LevelManagerScript.Instance.wcPercent.gameObject.SetActive(false);
		activatedSomeFoam = false;
		// Coins appear only when the sponge was grabbed below 0.99 WC and didShower is set. Each
		// of the five coins is placed within 100 units of the start anchor on each axis, and 30 XP
		// is granted.
		if(activateBonusCoins && didShower)
		{
			for(int i = 0; i < s_bonusCoins.Length; i++)
			{
				s_bonusCoins[i].anchoredPosition = s_coinsStartPos.anchoredPosition + new Vector2(Random.Range(-100f,100f),Random.Range(-100f, 100f));
				s_bonusCoins[i].gameObject.SetActive(true);
			}
			LevelManagerScript.Instance.XpChange(30);
		}
		didShower = false;
		activateBonusCoins = false;
	}

	/// <summary>
	/// Each Destroy is wrapped in its own try block, so an exception on one of them does not skip
	/// the others.
	/// </summary>
	public static void CloseShoerRoom(){
		try{
			Destroy(newHeadFoamPrefab);
		}
		catch{
		}
		try{
			Destroy(newBodyFoamPrefab);
		}
		catch{
		}
		try{
			Destroy(newTubFoamPrefab);
		}
		catch{
		}
	}

	/// <summary>
	/// Swaps indices Length - 7 down to 1, each with a random index. For example, with 10 items
	/// tmpIndex starts at 4 and swaps indices 3, 2 and 1, and arrays of 7 or fewer items are left
	/// unchanged.
	/// </summary>
	public void Shuffle(GameObject[] array){
		int tmpIndex = array.Length - 6;
		while(tmpIndex > 1){
			int randInt = Random.Range(0, array.Length);
			tmpIndex--;
			
			GameObject tmpValue = array[tmpIndex];
			array[tmpIndex] = array[randInt];
			array[randInt] = tmpValue;
		}
	}
	bool hitSponge;
	bool hitPipe;
	Ray ray;

	Vector3 defaultSpongePos;
	Vector3 defaultPipePos;

	/// <summary>
	/// The splash is shown only once some foam has been activated; both OnEnable and the reset
	/// clear that flag.
	/// </summary>
	public static void ActivateWaterSplash(){
		if(activatedSomeFoam)
		{
			s_waterSplash.SetActive(true);
		}
	}

	private Vector3 startPos;
	/// <summary>
	/// Slot 0 holds the last pointer position during a drag and is null otherwise; slot 1 is only
	/// ever set to null.
	/// </summary>
	private Vector2?[] oldTouchPositionsM = new Vector2?[2];
	private static bool moveFoamUp;
	private static float tmpYpos;
	public static bool activatedSomeFoam;
	private static bool activateBonusCoins;
	private bool stoppedShowerSound;
	public static bool didShower;

}

/*
 * Lays out a paged grid of level buttons on a board, seven per row and seventy per page, with
 * pages placed side by side PAGE_SPACE apart. The board then slides sideways to show one page. The
 * active pack's current and passed levels are read from Settings. A press enlarges the touched
 * object and remembers it. A release restores every scale and acts only when it lands on the
 * object that was pressed. Picking a level saves it, tries an interstitial and returns to the
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChooseLevelController : MonoBehaviour {
	static float MAX_X = 38f;
	static float MAX_Y = 84f;
	static float PAGE_SPACE = 123f;

	public GameObject levelBtPrefab;
	public GameObject board;
	public GameObject nextBt;
	public GameObject previewBt;
	public GameObject homeBt;

	private Vector3 homeScl;
	private Vector3 nextScl;
	private Vector3 previewScl;
	
	private GameObject selectedObj;
	private int currentPage;
	private int maxPage;


	private GameObject[] buttons;
	private Vector3[] buttonScls;
	private AudioSource buttonClick;

	// Use this for initialization
	void Start () {
		maxPage = 1;
		// The column step is 38*2/6 ≈ 12.67, and rows use the same step.
		float lBlock = MAX_X * 2f / 6f;
		float hBlock = lBlock;
		float y = MAX_Y;
		float x = 0;
		buttons = new GameObject[Settings.TOTAL_LEVEL];
		int currentLevel = Settings.currentPack==1?Settings.currentLevel:Settings.currentLevel2;
		int passLevel = Settings.currentPack==1?Settings.passLevel:Settings.passLevel2;
		for (int buttonIndex = 0; buttonIndex < Settings.TOTAL_LEVEL; buttonIndex++) {
			// Every seventh button starts a new row one step lower, so index 7 gets y = 84 - 12.67
			// ≈ 71.33.
			if(buttonIndex>0 && buttonIndex%7==0){
				y -= hBlock;
			}
			// Every seventieth button starts a new page: x moves 123 to the right and y resets,
			// overriding the row drop just above. Index 70 lands at tpX = -38 + 123 = 85.
			if(buttonIndex>0 && buttonIndex%70==0){
				x += PAGE_SPACE;
				y = MAX_Y;
				maxPage++;
			}
			// Column 0 gives -38 and column 6 gives 6*12.67 - 38 = 38, so each row spans ±MAX_X.
			float tpX = (buttonIndex%7)*lBlock-MAX_X+x;
			buttons[buttonIndex] = (GameObject) Instantiate(levelBtPrefab,new Vector3(tpX,y,0),levelBtPrefab.transform.rotation);
			buttons[buttonIndex].transform.parent = board.transform;
			LevelButtonController levelBtControler = buttons[buttonIndex].GetComponent("LevelButtonController")  as LevelButtonController;
			levelBtControler.setText(buttonIndex+1);
		}

		// DISABLE BUTTON THAT NOT PASS
		for (int buttonIndex = passLevel; buttonIndex < Settings.TOTAL_LEVEL; buttonIndex++) {
			LevelButtonController levelBtControler = buttons[buttonIndex].GetComponent("LevelButtonController")  as LevelButtonController;
			levelBtControler.setDisable();
		}

		// currentLevel is 1-based, so level 1 marks buttons[0].
		LevelButtonController levelBtControl = buttons[currentLevel-1].GetComponent("LevelButtonController")  as LevelButtonController;
		levelBtControl.setCurrentLevel();

		// Scales are saved before any press so the 1.15 enlargement can be undone exactly.
		buttonScls = new Vector3[buttons.Length];

		for (int i=0 ; i<buttons.Length; i++) {
			buttonScls[i] = buttons[i].transform.localScale;
		}


		// Opens on the page holding the current level, so level 71 gives page 1 and the board sits
		// at -123.
		currentPage = (currentLevel-1)/70;
		board.transform.localPosition = new Vector3(-currentPage*PAGE_SPACE,0,0);
		homeScl = homeBt.transform.localScale;
		nextScl = nextBt.transform.localScale;
		previewScl = previewBt.transform.localScale;

		buttonClick = this.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel(Settings.MENU);
			return;
		}

		if (Input.GetMouseButtonDown(0)){
			// A ray with zero direction returns the colliders under the touch point.
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(point,Vector2.zero);
			foreach( var hit in hits ) {
				if(hit.collider!=null)
				{
					GameObject t = hit.collider.gameObject;
					selectedObj = t;
					// Only the first collider hit is enlarged and recorded.
					t.transform.localScale = (t.transform.localScale*1.15f);
					break;
				}
			}
		}else if (Input.GetMouseButtonUp(0)){
			nextBt.transform.localScale = nextScl;
			previewBt.transform.localScale = previewScl;
			homeBt.transform.localScale = homeScl;
			for (int i=0 ; i<buttons.Length; i++) {
				buttons[i].transform.localScale = buttonScls[i];
			}
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(point,Vector2.zero);
			foreach( var hit in hits ) {
				if(hit.collider!=null)
				{
					// Any other hit goes to onButtonClick, which acts only when that object is a
					// level button that was also the pressed one.
					if(hit.collider.gameObject==homeBt && selectedObj==homeBt)
					{
						onHomeClick();
					}else if(hit.collider.gameObject==nextBt && selectedObj==nextBt)
					{
						onNextClick();
					}else if(hit.collider.gameObject==previewBt && selectedObj==previewBt)
					{
						onPreviewClick();
					}else{
						onButtonClick(hit.collider.gameObject);
					}
				}
			}
			
		}

	}

	private void onHomeClick(){
		Settings.playSound(buttonClick);
		Application.LoadLevel(Settings.MENU);
	}
	private void onNextClick(){
		Settings.playSound(buttonClick);
		currentPage++;
		// Pages are clamped to the range 0..maxPage-1.
		if(currentPage>maxPage-1){
			currentPage=maxPage-1;
		}
		Vector3 target = new Vector3(-currentPage*PAGE_SPACE,0,0);
		StartCoroutine(MoveObject(board,board.transform.localPosition,target,0.2f));
	}

	private void onPreviewClick(){
		Settings.playSound(buttonClick);
		currentPage--;
		if(currentPage<0){
			currentPage=0;
		}
		Vector3 target = new Vector3(-currentPage*PAGE_SPACE,0,0);
		StartCoroutine(MoveObject(board,board.transform.localPosition,target,0.2f));
	}

	private void onButtonClick(GameObject go){
		for (int i=0 ; i<buttons.Length; i++) {
			if(go==buttons[i] && selectedObj == buttons[i]){
				Settings.playSound(buttonClick);
				if(Settings.currentPack==1){
					Settings.currentLevel = i+1;
				}else{
					Settings.currentLevel2 = i+1;
				}
				Settings.saveCurrentLevel();
				// The interstitial shows only if one is already loaded; otherwise this call just
				// starts a load.
				AdmobUtils.showInterstitial();
				Application.LoadLevel(Settings.MENU);
				break;
			}
		}
	}

	IEnumerator MoveObject(GameObject go,Vector3 source, Vector3 target, float overTime) {
		float startTime = Time.time;
		// The fraction grows from 0 toward 1 over overTime seconds. The last frame may stop short
		// of 1, so the object is set onto the target after the loop.
		while(Time.time < startTime + overTime) {
			go.transform.localPosition = Vector3.Lerp(source, target, (Time.time - startTime)/overTime);
			yield return null;
		}
		go.transform.localPosition = target;
	}
}

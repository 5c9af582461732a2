/*
 * Runs one round of a price-entry game: the player types each shown item's price on an on-screen
 * keypad, and the round ends after the last item is priced correctly. Two item objects act as a
 * carousel. The item whose parity is opposite to Parity is the current one, and the other is
 * prepared off to the right with the next level's image and price. A correct Enter slides both
 * items left, decrements m_curCount and prepares the freed object again. A wrong Enter shakes the
 * current image. m_curPrice holds the answer for the current item and m_nextPrice the price
 * already shown on the next one; ResetItemPrice shifts one into the other before drawing a new
 * price. The elapsed-time animation feeds GameManager.CurrentTime, which GameOver ranks before
 * changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メイン画面
/// </summary>
public class MainGame : MonoBehaviour {
	/// <summary>
	/// アイテムの要素。
	/// </summary>
	private enum ITEM {
		GO,
		Img,
		Card,
		Price,
	}

	/// <summary>
	/// レベル。
	/// </summary>
	private enum LEVEL {
		/// <summary>
		/// One, Two and Three index m_levelTotal, the price ranges and the image tables; Max is
		/// used as the level count for array sizes and loops, and GetNextItemLevel returns it when
		/// no item remains.
		/// </summary>
		One,
		Two,
		Three,
		Max,
	}

	/// <summary>
	/// パリティ。
	/// </summary>
	private enum PARITY {
		/// <summary>
		/// Event is 0 and Odd is 1, matching the values Parity yields; GetItem maps Odd to GOItem1
		/// and Event to GOItem2.
		/// </summary>
		Event,
		Odd,
		Max,
	}
	
	/// <summary>
	/// 正面のアイテム。
	/// </summary>
	private class GOItem {
		/// <summary>
		/// アイテムのゲームオブジェクト。
		/// </summary>
		/// <value>The go.</value>
		public GameObject GO {
			get;
			set;
		}

		/// <summary>
		/// アイテム画像。
		/// </summary>
		/// <value>The image.</value>
		public UIRect Img {
			get;
			set;
		}

		/// <summary>
		/// アイテムのカード。
		/// </summary>
		/// <value>The card.</value>
		public UIRect Card {
			get;
			set;
		}

		/// <summary>
		/// アイテムの値段。
		/// </summary>
		/// <value>The price.</value>
		public UIText Price {
			get;
			set;
		}
	}

	/// <summary>
	/// カウンター号数1の位置
	/// </summary>
	public Vector2 m_posCounter1;

	/// <summary>
	/// カウンター号数2の位置
	/// </summary>
	public Vector2 m_posCounter2;

	/// <summary>
	/// 経過時間の位置
	/// </summary>
	public Vector2 m_posTime;

	/// <summary>
	/// 残りのの数の位置
	/// </summary>
	public Vector2 m_posCount;

	/// <summary>
	/// 入力の金額位置
	/// </summary>
	public Vector2 m_posEnter;

	/// <summary>
	/// カードの位置。
	/// </summary>
	public Vector2 m_posCard;
	
	/// <summary>
	/// 値段の位置。
	/// </summary>
	public Vector2 m_posPrice;
	
	/// <summary>
	/// 背景内容。
	/// </summary>
	public Vector2 m_posBGContent;
	
	/// <summary>
	/// ゲーム道具。
	/// </summary>
	public Vector2 m_posGameItem;
	
	/// <summary>
	/// レベル总数。
	/// </summary>
	public int[] m_levelTotal = new int[(int)LEVEL.Max];

	/// <summary>
	/// 現アイテムの値段。
	/// </summary>
	private int m_curPrice;
	
	/// <summary>
	/// 次アイテムの値段。
	/// </summary>
	private int m_nextPrice;

	/// <summary>
	/// 現在のアイテム数。
	/// </summary>
	private int m_curCount;

	/// <summary>
	/// ゲーム内のアイテム数。
	/// </summary>
	private int m_totalCount;
	
	/// <summary>
	/// アイテム1。
	/// </summary>
	private GOItem m_goItem1;
	
	/// <summary>
	/// アイテム2。
	/// </summary>
	private GOItem m_goItem2;
	
	/// <summary>
	/// タイムの内容。
	/// </summary>
	private UIText m_goTime;
	
	/// <summary>
	/// アイテム数の表示。
	/// </summary>
	private UIText m_goCount;
	
	/// <summary>
	/// 入力値段。
	/// </summary>
	private UIText m_goEnter;

	/// <summary>
	/// 期間内アニメ。
	/// </summary>
	private TransitionWithDuration m_animWithDuration;
	
	/// <summary>
	/// 時間アニメ。
	/// </summary>
	private ActionsForTime m_animForTime;
	
	/// <summary>
	/// 時間内アニメ。
	/// </summary>
	private TransitionWithTime m_animWithTime;

	/// <summary>
	/// Hashtable<LEVEL, ArrayList>
	/// </summary>
	private Hashtable m_tableItemImg;

	/// <summary>
	/// The three textures below are built lazily by their properties and then shared by every
	/// button or unit that draws with them.
	/// </summary>
	private BlendTexture m_blendImgBtnNum;

	private BlendTexture m_blendImgGameUnitLocal;

	private BlendTexture m_blendImgGameUnit;

	/// <summary>
	/// カウンター号数1の位置。
	/// </summary>
	/// <value>The position counter1.</value>
	private Vector2 PosCounter1 {
		get {
			// Each position property below adds GameManager's ReviseHeight offset to the inspector
			// value, and recomputes it on every read.
			return GameManager.Instance.ReviseHeight + m_posCounter1;
		}
	}

	/// <value>The position counter2.</value>
	private Vector2 PosCounter2 {
		get {
			return GameManager.Instance.ReviseHeight + m_posCounter2;
		}
	}

	/// <value>The position time.</value>
	private Vector2 PosTime {
		get {
			return GameManager.Instance.ReviseHeight + m_posTime;
		}
	}

	/// <value>The position count.</value>
	private Vector2 PosCount {
		get {
			return GameManager.Instance.ReviseHeight + m_posCount;
		}
	}

	/// <value>The position enter.</value>
	private Vector2 PosEnter {
		get {
			return GameManager.Instance.ReviseHeight + m_posEnter;
		}
	}

	/// <value>The position card.</value>
	private Vector2 PosCard {
		get {
			return GameManager.Instance.ReviseHeight + m_posCard;
		}
	}
	
	/// <value>The position price.</value>
	private Vector2 PosPrice {
		get {
			return GameManager.Instance.ReviseHeight + m_posPrice;
		}
	}

	/// <value>The position background content.</value>
	private Vector2 PosBGContent {
		get {
			return GameManager.Instance.ReviseHeight + m_posBGContent;
		}
	}

	/// <value>The position game item.</value>
	private Vector2 PosGameItem {
		get {
			return GameManager.Instance.ReviseHeight + m_posGameItem;
		}
	}
	
	/// <value>The total count.</value>
	private int TotalCount {
		get {
			// Zero marks the cached total as not yet computed; GetTotalCount never returns zero,
			// so the sum is taken only on the first read.
			if(m_totalCount == 0){
				return m_totalCount = GetTotalCount();
			}
			else{
				return m_totalCount;
			}
		}
	}

	/// <summary>
	/// パリティ。
	/// </summary>
	/// <value>The parity.</value>
	private int Parity {
		get {
			int index;
			// Parity depends on how many items have been used, not on the raw count, so the first
			// item is always the Odd one. For example, with a total of 6 and m_curCount 6, the
			// index is 0; with a total of 5 and m_curCount 5, (5+1)%2 is also 0. Each decrement of
			// m_curCount flips the result.
			if(TotalCount % 2 == 0){
				index = m_curCount % 2;
			}
			else{
				index = (m_curCount + 1) % 2;
			}
			// C# % keeps the sign of the dividend, so Abs keeps the index at 0 or 1 even if
			// m_curCount goes below zero.
			return Mathf.Abs(index);
		}
	}

	/// <summary>
	/// アイテム1。
	/// </summary>
	/// <value>The item1.</value>
	private GOItem GOItem1 {
		get {
			// Each item object is built on its first access; GOItem1 and GOItem2 differ only in
			// the name suffix passed in.
			if(m_goItem1 == null){
				return m_goItem1 = CreateGOItem("1");	
			}
			else{
				return m_goItem1;
			}
		}
	}
	
	/// <summary>
	/// アイテム2。
	/// </summary>
	/// <value>The item2.</value>
	private GOItem GOItem2 {
		get {
			if(m_goItem2 == null){
				return m_goItem2 = CreateGOItem("2");	
			}
			else{
				return m_goItem2;
			}
		}
	}

	/// <value>The display time.</value>
	private UIText GOTime {
		get {
			if(m_goTime == null){
				// Each text display below is created on its first access at its revised position,
				// on layer L4, above the L3 units and buttons.
				return m_goTime = CreateText(FONT_STYLE.Endless, 5f, PosTime, "DisplayTime");
			}
			else{
				return m_goTime;
			}
		}
	}
	
	/// <value>The display count.</value>
	private UIText GOCount {
		get {
			if(m_goCount == null){
				return m_goCount = CreateText(FONT_STYLE.Endless, 5f, PosCount, "DisplayCount");
			}
			else{
				return m_goCount;
			}
		}
	}

	/// <value>The display enter.</value>
	private UIText GOEnter {
		get {
			if(m_goEnter == null){
				return m_goEnter = CreateText(FONT_STYLE.Endless, 9f, PosEnter, "DisplayEnter");
			}
			else{
				return m_goEnter;
			}
		}
	}

	private TransitionWithDuration AnimWithDuration {
		get {
			if(m_animWithDuration == null){
				// The component is added to this GameObject once, and each later Init call reuses
				// that same instance.
				return m_animWithDuration = gameObject.AddComponent<TransitionWithDuration>();
			}
			else{
				return m_animWithDuration;
			}
		}
	}
	
	private ActionsForTime AnimForTime {
		get {
			if(m_animForTime == null){
				return m_animForTime = gameObject.AddComponent<ActionsForTime>();
			}
			else{
				return m_animForTime;
			}
		}
	}
	
	private TransitionWithTime AnimWithTime {
		get {
			if(m_animWithTime == null){
				return m_animWithTime = gameObject.AddComponent<TransitionWithTime>();
			}
			else{
				return m_animWithTime;
			}
		}
	}

	private Hashtable TableItemImg {
		get {
			if(m_tableItemImg == null){
				// SetItemImgNum assigns m_tableItemImg itself, so this property always returns a
				// filled table.
				SetItemImgNum();
			}
			return m_tableItemImg;
		}
	}

	private BlendTexture BlendImgBtnNum {
		get {
			if(m_blendImgBtnNum == null){
				// BlendTexture is built from the GUIManager path on the first read.
				return m_blendImgBtnNum = new BlendTexture(GUIManager.Instance.PathImgBtnNum);
			}
			else{
				return m_blendImgBtnNum;
			}
		}
	}
	
	private BlendTexture BlendImgGameUnitLocal {
		get {
			if(m_blendImgGameUnitLocal == null){
				return m_blendImgGameUnitLocal = new BlendTexture(GUIManager.Instance.PathImgGameUnitLocal);
			}
			else{
				return m_blendImgGameUnitLocal;
			}
		}
	}

	private BlendTexture BlendImgGameUnit {
		get {
			if(m_blendImgGameUnit == null){
				return m_blendImgGameUnit = new BlendTexture(GUIManager.Instance.PathImgGameUnit);
			}
			else{
				return m_blendImgGameUnit;
			}
		}
	}

	/// <summary>
	/// The board, buttons and first items are all built while the door is closed. BGM and the timer
	/// start only after the door animation finishes, so the opening is not counted in CurrentTime.
	/// </summary>
	private IEnumerator Start() {
		GameManager.Instance.SetResolution();
		Masking.Instance.DoorCloseState();
		InitBG();
		InitBtn();
		InitGameSetting();
		TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.GameStart);
		yield return StartCoroutine(Masking.Instance.PlayMoveDoorAnim());
		TeldatiaSoundManager.Instance.PlayBGM(SoundManager.Instance.Background);
		PlayTimeAnim();
	}

	private void InitBG() {
		// The counters go on L3 and the background content on L1, so the units draw in front of
		// the background.
		CreateUnit(BlendImgGameUnit, PosCounter1, "Counter1");
		CreateUnit(BlendImgGameUnit, PosCounter2, "Counter2");
		GUIManager.Instance.CreateBackground();
		CreateBackground();
	}

	private void InitBtn() {
		Vector2 stateDist = new Vector2(-0.5f,-0.5f);
		// uiDist is half a button cell, 160 by 116 pixels, expressed as a fraction of the screen
		// width and height. Odd multiples therefore land on cell centres: x*1, x*3 and x*5 are the
		// centres of columns one to three, measured from the (-0.5, -0.5) corner.
		Vector2 uiDist = new Vector2(160f/GameManager.Instance.Width/2, 116f/GameManager.Instance.Height/2);
		UIButton btn0 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 2, uiDist.y * 1), "Btn0");
		UIButton btn00 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 5, uiDist.y * 1), "Btn00");
		UIButton btn1 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 1, uiDist.y * 3), "Btn1");
		UIButton btn2 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 3, uiDist.y * 3), "Btn2");
		UIButton btn3 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 5, uiDist.y * 3), "Btn3");
		UIButton btn4 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 1, uiDist.y * 5), "Btn4");
		UIButton btn5 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 3, uiDist.y * 5), "Btn5");
		UIButton btn6 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 5, uiDist.y * 5), "Btn6");
		UIButton btn7 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 1, uiDist.y * 7), "Btn7");
		UIButton btn8 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 3, uiDist.y * 7), "Btn8");
		UIButton btn9 = CreateBtnNum(stateDist + new Vector2(uiDist.x * 5, uiDist.y * 7), "Btn9");
		UIButton btnDel = CreateBtnUpdate(stateDist + new Vector2(uiDist.x * 7, uiDist.y * 7), "BtnDel");
		UIButton btnEnter = CreateBtnUpdate(stateDist + new Vector2(uiDist.x * 7, uiDist.y * 2), "BtnEnter");
		// Handlers run on mouse up; each digit button forwards its own string to EnterNum.
		btn0.OnMouse.UpEvent += EnterNum0;
		btn00.OnMouse.UpEvent += EnterNum00;
		btn1.OnMouse.UpEvent += EnterNum1;
		btn2.OnMouse.UpEvent += EnterNum2;
		btn3.OnMouse.UpEvent += EnterNum3;
		btn4.OnMouse.UpEvent += EnterNum4;
		btn5.OnMouse.UpEvent += EnterNum5;
		btn6.OnMouse.UpEvent += EnterNum6;
		btn7.OnMouse.UpEvent += EnterNum7;
		btn8.OnMouse.UpEvent += EnterNum8;
		btn9.OnMouse.UpEvent += EnterNum9;
		btnDel.OnMouse.UpEvent += Delete;
		btnEnter.OnMouse.UpEvent += Enter;
	}

	private void InitGameSetting() {
		// Account and time are reset for the new round before the first values are displayed.
		GameManager.Instance.CurrentAccount = 0;
		GameManager.Instance.CurrentTime = 0;
		// m_curCount counts items still to be priced, including the current one, and it starts at
		// the full total.
		m_curCount = TotalCount;
		GOTime.Text = "00:00";
		GOCount.Text = m_curCount.ToString();
		// The first item is always level One and always GOItem1; its price is stored as
		// m_nextPrice so that ResetItemPrice below moves it into m_curPrice.
		m_nextPrice = GetPrice(LEVEL.One);
		GOItem1.Price.Text = m_nextPrice.ToString();
		GOItem1.Img.Texture = (Texture2D)Resources.Load(GetItemImgPath(LEVEL.One));
		// The order matters. ResetItemPos and ResetItemImg act on GOItem2, the next item at this
		// count. ResetItemPrice then makes GOItem1's price current before it draws and shows a
		// price for the following level. With a total of 1, that level is Max, so the next item
		// gets the white image and price 0.
		ResetItemPos();
		ResetItemImg();
		ResetItemPrice();
	}

	/// <returns>The item.</returns>
	/// <param name="iName">I name.</param>
	private GOItem CreateGOItem(string iName) {
		// The image, card and price are created as separate objects and then parented under one
		// root, so moving GO moves the whole item.
		GOItem item = new GOItem();
		item.GO = CreateItem("Item" + iName);
		item.Img = CreateItem(GUIManager.Instance.PathImgWhite, "Img" + iName);
		item.Card = CreateUnit(BlendImgGameUnitLocal, PosCard, "Card");
		item.Price = CreateText(FONT_STYLE.Lucon, 6f, PosPrice, "DisplayPrice" + iName);
		item.Img.Parent = item.GO.transform;
		item.Card.Parent = item.GO.transform;
		item.Price.Parent = item.GO.transform;
		return item;
	}

	/// <returns>The item.</returns>
	/// <param name="name">Name.</param>
	private GameObject CreateItem(string name){
		GameObject item = new GameObject(name);
		// The root is placed at the item's GUI position, converted to world space while keeping
		// its own z.
		item.transform.position = GUIUtility.TransformPositionGUIToReal(PosGameItem, item.transform.position.z);
		return item;
	}

	/// <returns>The item.</returns>
	/// <param name="iPathTexture">I path texture.</param>
	/// <param name="iName">I name.</param>
	private UIRect CreateItem(string iPathTexture, string iName){
		// The item image is sized 418 by 248 on layer L2, behind the card and price.
		return GUIManager.Instance.CreateGameItem(iPathTexture, new Vector2(418, 248), PosGameItem, LAYER_Z.L2, iName);
	}

	/// <returns>The background.</returns>
	private UIRect CreateBackground(){
		// The background strip spans the full screen width at a height of 125, on the lowest layer
		// L1.
		return GUIManager.Instance.CreateRectUnlitByPath(GUIManager.Instance.PathImgBGUnit, new Vector2(GameManager.Instance.Width, 125), PosBGContent, LAYER_Z.L1, "GameBGContent");
	}

	/// <returns>The text.</returns>
	/// <param name="iGUIPosition">I GUI postion.</param>
	/// <param name="iName">I name.</param>
	private UIText CreateText(FONT_STYLE iFontStyle, float iFontSize, Vector3 iGUIPosition, string iName){
		return GUIManager.Instance.CreateCustomText(iFontStyle, iFontSize, iGUIPosition, LAYER_Z.L4, iName);
	}

	/// <returns>The unit.</returns>
	/// <param name="iGUIPosition">I GUI postion.</param>
	/// <param name="iName">I name.</param>
	private UIRect CreateUnit(BlendTexture iBlendTexture, Vector3 iGUIPosition, string iName){
		return GUIManager.Instance.CreateRectTransparent(iBlendTexture, iGUIPosition, LAYER_Z.L3, iName);
	}

	/// <returns>The button.</returns>
	/// <param name="iGUIPosition">I GUI position.</param>
	/// <param name="iName">I name.</param>
	private UIButton CreateBtnNum(Vector3 iGUIPosition, string iName){
		// Digit buttons use the number-button texture, while Delete and Enter use the game-unit
		// texture.
		return CreateButtonNum(BlendImgBtnNum, iGUIPosition, iName);
	}

	/// <returns>The button.</returns>
	/// <param name="iGUIPosition">I GUI position.</param>
	/// <param name="iName">I name.</param>
	private UIButton CreateBtnUpdate(Vector3 iGUIPosition, string iName){
		return CreateButtonNum(BlendImgGameUnitLocal, iGUIPosition, iName);
	}

	/// <returns>The button.</returns>
	/// <param name="iGUIPosition">I GUI position.</param>
	/// <param name="iName">I name.</param>
	private UIButton CreateButtonNum(BlendTexture iBlendTexture, Vector3 iGUIPosition, string iName){
		return GUIManager.Instance.CreateButtonNum(iBlendTexture, iGUIPosition, LAYER_Z.L3, iName);
	}

	private void EnterNum1(){
		EnterNum("1");
	}

	private void EnterNum2(){
		EnterNum("2");
	}

	private void EnterNum3(){
		EnterNum("3");
	}

	private void EnterNum4(){
		EnterNum("4");
	}

	private void EnterNum5(){
		EnterNum("5");
	}

	private void EnterNum6(){
		EnterNum("6");
	}

	private void EnterNum7(){
		EnterNum("7");
	}

	private void EnterNum8(){
		EnterNum("8");
	}

	private void EnterNum9(){
		EnterNum("9");
	}

	private void EnterNum0(){
		EnterNum("0");
	}

	private void EnterNum00(){
		EnterNum("00");
	}

	/// <summary>
	/// Enters the number.
	/// </summary>
	/// <param name="iNum">I number.</param>
	void EnterNum(string iNum){
		// The click sound plays even when the input is ignored. "0" or "00" on an empty entry is
		// dropped, so the entry never has a leading zero.
		TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.BtnNum);
		if(GOEnter.Text == string.Empty && int.Parse(iNum) == 0){
			return;
		}
		string calc = GOEnter.Text + iNum;
		// The entry is capped at the digit count of the current price. For example, with price
		// 4820, "482"+"00" would give 5 digits, so the whole "00" is rejected rather than cut.
		if(calc.Length <= m_curPrice.ToString().Length){
			GOEnter.Text = calc;
		}
	}

	private void Delete(){
		TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.BtnNum);
		if(GOEnter.Text == string.Empty){
			return;
		}
		// Removes only the last digit; an empty entry stays as it is.
		GOEnter.Text = GOEnter.Text.Substring(0, GOEnter.Text.Length - 1);
	}

	private void Enter(){
		// A string comparison is enough because EnterNum blocks leading zeros, so equal numbers
		// have equal text.
		if(GOEnter.Text == m_curPrice.ToString()){
			TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.Yes);
			GameManager.Instance.CurrentAccount += m_curPrice;
			GOEnter.Color = GUIManager.Instance.GetColor(COLOR_STYLE.Orange);
			// A correct answer on the last item ends the round here, without a slide animation.
			if(m_curCount <= 1){
				StartCoroutine(GameOver());
				return;
			}
			PlayMoveItemAnim();
		}
		else{
			TeldatiaSoundManager.Instance.PlaySE(SoundManager.Instance.No);
			PlayShockItemAnim();
		}
	}

	private int GetPrice(){
		return GetPrice(GetNextItemLevel());
	}

	/// <summary>
	/// Each level's price has a fixed digit count: 3, 4 or 5 digits. The integer Random.Range
	/// excludes its upper bound, so maxPrice+1 makes 999, 9999 or 99999 reachable.
	/// </summary>
	private int GetPrice(LEVEL iLevel){
		int minPrice = 0;
		int maxPrice = 0;
		switch(iLevel){
			case LEVEL.One:
				minPrice = 100;
				maxPrice = 999;
				break;
			case LEVEL.Two:
				minPrice = 1000;
				maxPrice = 9999;
				break;
			case LEVEL.Three:
				minPrice = 10000;
				maxPrice = 99999;
				break;
			// Max, or any other value, gives a price of 0 after a warning.
			default:
				Debug.LogWarning("The level isn't support.");
				return 0;
		}
		return Random.Range(minPrice, maxPrice + 1);
	}
	
	private string GetItemImgPath(){
		return GetItemImgPath(GetNextItemLevel());
	}

	private string GetItemImgPath(LEVEL iLevel){
		// The path is the item folder plus "item_<level>_<number>". For example, level Two with
		// drawn number 7 gives "item_2_7" under PathImgGameItem; Resources.Load is called with
		// this path.
		string path = GUIManager.Instance.PathImgGameItem;
		switch(iLevel){
			case LEVEL.One:
				path += "item_1_" + GetItemImgNum(LEVEL.One);
				break;
			case LEVEL.Two:
				path += "item_2_" + GetItemImgNum(LEVEL.Two);
				break;
			case LEVEL.Three:
				path += "item_3_" + GetItemImgNum(LEVEL.Three);
				break;
			default:
				Debug.LogWarning("The level isn't support.");
				return GUIManager.Instance.PathImgWhite;
		}
		return path;
	}

	/// <summary>
	/// Gets the level item index.
	/// </summary>
	private int GetItemImgNum(LEVEL iLevel){
		// Numbers are drawn without replacement, so no image repeats within a level. Each level's
		// entry in m_levelTotal must not exceed that level's image count in GetItemImgLimit,
		// because an emptied list has no element to index.
		ArrayList array = TableItemImg[iLevel] as ArrayList;
		int index = Random.Range(0, array.Count);
		int num = (int)array[index];
		// ArrayList.Remove drops the first element equal to the value; every value in the list is
		// unique, so this removes exactly the one drawn.
		array.Remove(num);
		return num;
	}

	private void SetItemImgNum(){
		m_tableItemImg = new Hashtable();
		// Each level gets the numbers 1 to its limit, keyed by the LEVEL value. Boxed enums
		// compare by value, so lookups with the same level find the list.
		for (int i = 0; i < (int)LEVEL.Max; i++) {
			ArrayList array = new ArrayList();
			for (int j = 1; j <= GetItemImgLimit((LEVEL)i); j++) {
				array.Add(j);
			}
			m_tableItemImg.Add((LEVEL)i, array);
		}
	}

	private int GetItemImgLimit(LEVEL iLevel){
		switch(iLevel){
			case LEVEL.One:
				return 11;
			case LEVEL.Two:
				return 11;
			case LEVEL.Three:
				return 10;
			default:
				Debug.LogWarning("The level isn't support.");
				return 0;
		}
	}

	private LEVEL GetNextItemLevel(){
		// cur is the count of items left after the current one. With totals {3,2,1}, a cur of 5 or
		// 4 gives One, 3 or 2 gives Two, and 1 gives Three, so the sequence runs One, One, One,
		// Two, Two, Three. A cur of 0 or less gives Max.
		int cur = m_curCount - 1;
		if(cur > m_levelTotal[(int)LEVEL.Two] + m_levelTotal[(int)LEVEL.Three]){
			return LEVEL.One;
		}
		else if(cur > m_levelTotal[(int)LEVEL.Three]){
			return LEVEL.Two;
		}
		else if(cur > 0){
			return LEVEL.Three;
		}
		else{
			return LEVEL.Max;
		}
	}

	private int GetTotalCount(){
		int total = 0;
		for (int i = 0; i < m_levelTotal.Length; i++) {
			total += m_levelTotal[i];
		}
		// At least 1 is returned, so an empty or zero-sum m_levelTotal still yields one item, and
		// the TotalCount cache never holds 0.
		return total <= 0 ? 1 : total;
	}

	private void PlayMoveItemAnim() {
		float duration = 0.4f;
		// Both items move one UnitWidth left from wherever they are now: the current item leaves
		// and the next one takes its place.
		Vector3 _item1From = GOItem1.GO.transform.position;
		Vector3 _item1To = _item1From - GameManager.Instance.UnitWidth;
		Vector3 _item2From = GOItem2.GO.transform.position;
		Vector3 _item2To = _item2From - GameManager.Instance.UnitWidth;
		System.Action<float> _playAction = delegate(float iProgress) {
			GOItem1.GO.transform.position = Vector3.Lerp(_item1From, _item1To, iProgress);
			GOItem2.GO.transform.position = Vector3.Lerp(_item2From, _item2To, iProgress);
		};
		// MoveItemEnd is set as the stop callback, so the count and items are updated only after
		// the 0.4 second slide finishes.
		AnimWithDuration.Init(_playAction, duration);
		AnimWithDuration.StopAction = MoveItemEnd;
		// OpenMask here is paired with CloseMask in MoveItemEnd, bracketing the animation.
		Masking.Instance.OpenMask();
		AnimWithDuration.Play();
	}

	private void MoveItemEnd(){
		// The decrement flips Parity, so the item that just slid off becomes the next item. It is
		// then moved back to the right and given a new image and price.
		ResetCurrentCount();
		if(m_curCount > 1){
			ResetItemPos();
			ResetItemImg();
			ResetItemPrice();
		}
		else{
			// With one item left, the item already shown becomes current, and only its price has
			// to move into m_curPrice.
			ResetCurrentPrice();
		}
		GOEnter.Text = string.Empty;
		GOEnter.Color = GUIManager.Instance.GetColor(COLOR_STYLE.Gray);
		Masking.Instance.CloseMask();
	}

	private void PlayShockItemAnim() {
		float duration = 0.1f;
		// The current item is chosen before the animation starts; only its image is offset by 0.02
		// along x and then put back, while the root object stays in place.
		GOItem _curItem = GetCurrentItem();
		Vector2 _dist = PosGameItem + new Vector2(0.02f, 0);
		List<System.Action> _actions = new List<System.Action>();
		_actions.Add(() => {
			_curItem.Img.GUIPosition = _dist;
		});
		_actions.Add(() => {
			_curItem.Img.GUIPosition = PosGameItem;
		});
		// The two actions alternate at 0.1 second steps with LoopTime set to 2, and ShockItemEnd
		// runs when they stop.
		AnimForTime.Init(_actions, duration);
		AnimForTime.LoopTime = 2;
		AnimForTime.StopAction = ShockItemEnd;
		Masking.Instance.OpenMask();
		AnimForTime.Play();
	}

	private void ShockItemEnd(){
		// A wrong entry is cleared but the current item and its price stay the same.
		GOEnter.Text = string.Empty;
		Masking.Instance.CloseMask();
	}

	private void ResetCurrentCount(){
		m_curCount--;
		GOCount.Text = m_curCount.ToString();
	}

	private void ResetItemPos(){
		// The z value comes from GOItem1 for both items. The next item is placed one UnitWidth to
		// the right of the centre position, ready to slide in.
		Vector3 basePos = GUIUtility.TransformPositionGUIToReal(PosGameItem, GOItem1.GO.transform.position.z);
		GetNextItem().GO.transform.position = basePos + GameManager.Instance.UnitWidth;
	}

	private void ResetItemImg(){
		GetNextItem().Img.Texture = (Texture2D)Resources.Load(GetItemImgPath());
	}

	private void ResetItemPrice(){
		// m_nextPrice must be copied into m_curPrice before it is overwritten by the new draw.
		ResetCurrentPrice();
		m_nextPrice = GetPrice();
		GetNextItem().Price.Text = m_nextPrice.ToString();
	}

	private void ResetCurrentPrice(){
		m_curPrice = m_nextPrice;
	}

	private GOItem GetCurrentItem(){
		// XOR with 1 picks the other slot, so the current and next items are always different
		// objects.
		return GetItem((PARITY)(Parity ^ 1));
	}

	private GOItem GetNextItem(){
		return GetItem((PARITY)Parity);
	}

	private GOItem GetItem(PARITY iParity){
		switch(iParity){
			case PARITY.Odd:
				return GOItem1;
			case PARITY.Event:
				return GOItem2;
			default :
				// Only Event and Odd are valid, because Parity returns only 0 or 1.
				Debug.LogWarning("The parity isn't support.");
				return null;
		}
	}

	private void PlayTimeAnim() {
		InitTimeAnim();
		AnimWithTime.Play();
	}

	private void InitTimeAnim(){
		// The callback receives the elapsed time, which is stored for ranking and shown through
		// SecondsToStopwatch.
		System.Action<float> _playAction = delegate(float iTime) {
			GameManager.Instance.CurrentTime = iTime;
			GOTime.Text = GameManager.Instance.SecondsToStopwatch(iTime);
		};
		AnimWithTime.Init(_playAction);
	}

	private void StopTimeAnim(){
		AnimWithTime.Stop();
	}

	private IEnumerator GameOver(){
		// The timer is stopped first, so the time ranked is the one at the final correct Enter.
		// The scene changes only after the door animation finishes.
		StopTimeAnim();
		RecordManager.Instance.Rank(GameManager.Instance.CurrentTime);
		TeldatiaSoundManager.Instance.PauseBGM();
		yield return StartCoroutine(Masking.Instance.PlayMoveDoorAnim());
		GameManager.Instance.ChangeScene(SCENE_NAME.Result);
	}
}

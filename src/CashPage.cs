/*
 * Panel that shows the HB balance and how far it is from 100, and returns the player elsewhere
 * when closed. OnEnter refreshes the balance and progress text, and Start keeps the balance label
 * following GameData.Dynamic.GameHB afterwards. The public statics typeQuit and indexNum decide
 * where Back goes and whether the hand hint appears; within this class they are only reset. Both
 * exit buttons log an analytics event and then share Back.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class CashPage : BasePanel
{
	public Button exitBtn;

	public Button Exit2Btn;

	public Button cashBtn;

	public Button moneyNot;

	public Button one;

	public Button two;

	public Button three;

	public Sprite sprite1;

	public Sprite sprite2;

	public Text InfoText;

	public TextMeshProUGUI textBalance;

	public GameObject font;

	public GameObject hand;

	/// <summary>
	/// Back switches on this value. After OPENHB_PAGE or LOSE_PAGE it is left at START_PAGE, so a
	/// later Back takes the default branch and returns to the last panel.
	/// </summary>
	public static UIPanelType typeQuit = UIPanelType.NONE_PAGE;

	/// <summary>
	/// A value of 1 shows the hand hint on entry and keeps cashBtn visible in FontFly; Back sets it
	/// to 0.
	/// </summary>
	public static int indexNum = 0;

	/// <summary>
	/// Incremented on every OnEnter, so subscribers receive a running count of openings.
	/// </summary>
	public static ReactiveProperty<int> OpenPanelIndex = new ReactiveProperty<int>();

	private void Start()
	{
		GameData.Dynamic.GameHB.Subscribe(delegate(float value)
		{
			// Uses the float's default formatting rather than OnEnter's two decimals; the
			// subscription is disposed with this component.
			textBalance.text = value + "元";
		}).AddTo(this);
	}

	protected override void Awake()
	{
		base.Awake();
		exitBtn.onClick.AddListener(ClickClosebtn);
		Exit2Btn.onClick.AddListener(ClickGoGetRed);
	}

	public void FontFly()
	{
		VoiceManager.Instance.PlayClick();
		// With indexNum 1 only moneyNot is hidden; otherwise moneyNot replaces cashBtn, and
		// StartGame reverses that.
		if (indexNum == 1)
		{
			moneyNot.gameObject.SetActive(value: false);
		}
		else
		{
			moneyNot.gameObject.SetActive(value: true);
			cashBtn.gameObject.SetActive(value: false);
		}
		font.gameObject.SetActive(value: true);
		// A second FontFly call within 3 seconds queues another Invoke rather than restarting the
		// first.
		Invoke("HidFont", 3f);
	}

	private void HidFont()
	{
		font.gameObject.SetActive(value: false);
	}

	private void StartGame()
	{
		Debug.Log("开始游戏");
		SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GAME_PAGE, false);
		GameManager.Instance.LoadScene();
		cashBtn.gameObject.SetActive(value: true);
		moneyNot.gameObject.SetActive(value: false);
	}

	private void Update()
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();
		textBalance.text = GameData.Dynamic.HB.ToString("f2") + "元";
		if (indexNum == 1)
		{
			hand.gameObject.SetActive(value: true);
			Debug.Log("显示手指i");
		}
		OpenPanelIndex.Value++;
		InfoTextLogic();
	}

	private void ClickGoGetRed()
	{
		UMGameInfoMgr.Instnace.SenderOnceInfo("qzhb");
		Back();
	}

	private void ClickClosebtn()
	{
		UMGameInfoMgr.Instnace.SenderOnceInfo("withdrawal_x");
		Back();
	}

	private void Back()
	{
		switch (typeQuit)
		{
		case UIPanelType.NONE_PAGE:
			SingleMonoBehaviour<UIManager>.Instance.BackToLastPanel();
			break;
		case UIPanelType.OPENHB_PAGE:
			// Coming from OPENHB_PAGE clears the newRedBag flag and persists it before the start
			// page is pushed.
			GameData.Dynamic.newRedBag = false;
			GameData.Dynamic.SaveNewRedBag();
			typeQuit = UIPanelType.START_PAGE;
			SingleMonoBehaviour<UIManager>.Instance.PushPanel(typeQuit, true);
			break;
		case UIPanelType.LOSE_PAGE:
			SingleMonoBehaviour<TimerManager>.Instance.ReMoveAllTimer();
			typeQuit = UIPanelType.START_PAGE;
			SingleMonoBehaviour<UIManager>.Instance.PushPanel(typeQuit, true);
			break;
		default:
			SingleMonoBehaviour<UIManager>.Instance.BackToLastPanel();
			break;
		}
		// These steps follow every branch: hide the hand, clear the scene, reset indexNum, and
		// refresh the START_PAGE panel fetched as UIFP.
		hand.gameObject.SetActive(value: false);
		GameManager.Instance.ClearScene();
		VoiceManager.Instance.PlayClick();
		Debug.Log(typeQuit);
		indexNum = 0;
		SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
	}

	public void MonyButton(int num)
	{
		VoiceManager.Instance.PlayClick();
		// Child 1 is turned off on the chosen button and on for the other two; only choice 1 also
		// turns on child 2 of one. Any other num only plays the click.
		switch (num)
		{
		case 1:
			one.transform.GetChild(2).gameObject.SetActive(value: true);
			one.transform.GetChild(1).gameObject.SetActive(value: false);
			three.transform.GetChild(1).gameObject.SetActive(value: true);
			two.transform.GetChild(1).gameObject.SetActive(value: true);
			break;
		case 2:
			two.transform.GetChild(1).gameObject.SetActive(value: false);
			one.transform.GetChild(1).gameObject.SetActive(value: true);
			three.transform.GetChild(1).gameObject.SetActive(value: true);
			break;
		case 3:
			three.transform.GetChild(1).gameObject.SetActive(value: false);
			one.transform.GetChild(1).gameObject.SetActive(value: true);
			two.transform.GetChild(1).gameObject.SetActive(value: true);
			break;
		}
	}

	private void InfoTextLogic()
	{
		// Example: HB 37.5 puts 62.50 in the message.
		InfoText.text = $"还差{(100f - GameData.Dynamic.HB).ToString("f2")}元可提现100元";
	}
}

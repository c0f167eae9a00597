/*
 * Drives one player's push button. Each press pushes the player and raises onClickPushButton with
 * true, and Update raises it with false whenever lastClickTime seconds pass without a press. While
 * GameManager allows it, releases are counted into a per-window count and a per-round total, and
 * the round total decides which skill buttons can be used. Tutorial buttons only swap sprites and
 * play the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PushUIButton : MonoBehaviour, IPointerDownHandler,IPointerUpHandler 
{
	public Image ButtonImage;
	[Space(10)]
	public Sprite PushUpSprite;
	public Sprite PushDownSprite;

	[Space(10)]
	public Game.Player player;

	private int clickPlayerIndex;

	public float cooldown;
	public bool IsTutorialButton;// tutorial

	public delegate void clickHeader(int val,bool bo);
	public static event clickHeader onClickPushButton;

	public int NumOfClick; // num click perSecond
	public int AllClickForRaund;

	/// <summary>
	/// The highest NumOfClick seen in any window; windows of 6 and then 9 clicks leave 9.
	/// </summary>
	public int ClickPerSecond; // max
	private float timeClicker;

	public float lastClickTime = 1;

	[Space(10)]
	public SkillButton[] AllSkillButon = new SkillButton[4];
	public float ClickTime = 1;
	void Start () 
	{
		if (IsTutorialButton == false) 
		{
			cooldown = lastClickTime;
			ButtonImage.GetComponent<Image>();
			clickPlayerIndex = player.PlayerIndex;
			timeClicker = ClickTime;
			NumOfClick = Mathf.Clamp (NumOfClick, 0, 20);
		}
	}
	void Update()
	{
		if(IsTutorialButton == false)
		{
			cooldown -= Time.deltaTime;

			if (cooldown <= 0) 
			{
				if(onClickPushButton!=null)
					onClickPushButton (clickPlayerIndex,false);
				
				cooldown = lastClickTime;
			}


			// Every timeClicker seconds (the starting value of ClickTime), the window's count is
			// folded into the maximum and then restarted.
			ClickTime -= Time.deltaTime;

			if(ClickTime<=0)
			{


				if (ClickPerSecond < NumOfClick)
					ClickPerSecond = NumOfClick;
			
				NumOfClick = 0;
			
				ClickTime=timeClicker;

			}
		}

	}

    /// <summary>
    /// Доступность скила исходя из кол-ва нажатый
    /// </summary>
    public void ActivateButtonSkill()
    {
        for (int i = 0; i < AllSkillButon.Length; i++)
        {
            AllSkillButon[i].InteractableButton(AllClickForRaund);
        }
    }
	public void OnPointerClick (PointerEventData eventData)
	{
		
	}
	public void OnPointerUp (PointerEventData eventData)
	{
		if (IsTutorialButton == false) 
		{
			ButtonImage.sprite = PushUpSprite;

            // Clicks are counted on release, not on press, and only while the game allows it. Each
            // counted click rechecks all skill buttons against the round total.
            if (GameManager.Instance.StartAllClickPushButAdd)
            {
                NumOfClick++;
                AllClickForRaund++;
                ActivateButtonSkill();
            }

			SFXManager.Instance.PlayClick ();
		} 
		else 
		{
			ButtonImage.sprite = PushUpSprite;

			SFXManager.Instance.PlayClick();
		}
	}
	public void OnPointerDown (PointerEventData eventData)
	{
		if (IsTutorialButton == false) 
		{
			// For a bot player, a press does not push, notify subscribers or swap the sprite.
			if (player.ItsBot == false)
			{
				if(onClickPushButton!=null)
					onClickPushButton (clickPlayerIndex,true);

				cooldown = lastClickTime;

				ButtonImage.sprite = PushDownSprite;
				player.AddPushForce ();
			}
		} 
		else 
		{
			ButtonImage.sprite = PushDownSprite;
		}
	}

    public void ResetClicks()
    {
        Debug.Log("Reset clicks!!!!!!!!");
        NumOfClick = 0;
        AllClickForRaund = 0;
        // The idle timer starts again from lastClickTime.
        cooldown = lastClickTime;
    }
}

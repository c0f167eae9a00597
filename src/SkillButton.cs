using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;

/// <summary>
/// Skill slot for one player; unlocks once that player's round click total reaches
/// ClickForOpenSkill, then cools down for ReloadTime after use.
/// </summary>
public class SkillButton : MonoBehaviour 
{
	public enum SkillButtonType
	{
		Terra,
		Fire,
		Water,
		Wind
	}
	public SkillButtonType SkillType;

	public Player MyPlayer;
	public PushUIButton PushButtonMyPlayer;

    [Space(10)] public Image OreolImage;
    public int ClickForOpenSkill;

	public float ActiveTime = 3;
	public float ReloadTime = 3;
	[Space(10)] public Sprite[] SkillSprites;

	private Animator _oreolAnimator;
	private Button _myButton;
	private bool _isCanActivate = true;

	void Start ()
	{
        Init();
		_myButton.onClick.AddListener(ActivateSkillButton);
	}

	void Init()
	{
		Debug.LogWarning("Init");
		_myButton = GetComponent<Button>();
		_oreolAnimator = OreolImage.GetComponent<Animator>();
		// Starts locked; InteractableButton enables it only after enough clicks arrive.
		_myButton.interactable = false;
		_isCanActivate = true;
		_oreolAnimator.SetBool("CanActive", _isCanActivate);
	}
    /// <summary>
    /// Доступность кнопки
    /// </summary>
	public void InteractableButton(int click)
	{
        // Called on every counted click with the round total; a skill that is cooling down stays
        // locked until its reload has filled.
        if (click >= ClickForOpenSkill && OreolImage.fillAmount >= 1)
        {
            _myButton.interactable = true;
            _isCanActivate = true;
        }
        else
        {
            _myButton.interactable = false;
            _isCanActivate = false;
        }
    }
    /// <summary>
    /// При нажатии на кнопку
    /// </summary>
    public void ActivateSkillButton ()
	{
		if (_isCanActivate)
		{
			MyPlayer.ActivateSkill(SkillType, SkillSprites, ActiveTime);
			// The coroutine clears _isCanActivate at once, so a second tap in the same frame does
			// not fire the skill twice.
			StartCoroutine(ReloadSkillEnumerator());
		}
	}
    /// <summary>
    /// Перезарядка скила
    /// </summary>
    IEnumerator ReloadSkillEnumerator()
	{
		OreolImage.fillAmount = 0;
		_myButton.interactable = false;
		_isCanActivate = false;
		while (OreolImage.fillAmount < 1)
		{
            // Fill grows by the frame's time, so the reload takes ReloadTime seconds.
            OreolImage.fillAmount += Time.deltaTime / ReloadTime;
            yield return null;
		}
		_myButton.interactable = true;
		_isCanActivate = true;
		_oreolAnimator.SetBool("CanActive", _isCanActivate);
	}
}

/*
 * Adds a hidden recording menu driven by the Kamcord class. Holding the pointer without dragging
 * fills a slider, and after TimeToActivateButton seconds RectPanel opens at the pointer. Its
 * buttons start or resume, pause and stop recording, and open the recorder's view. RecordButton
 * closes the panel and stops any running recording. Dragging moves the panel and suspends the hold
 * timer, releasing the pointer resets the timer, and the object survives scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KamcordManager : MonoBehaviour, IDragHandler, IEndDragHandler
{

	public Button RecordButton;

	public Button StartRecordButton;

	public Button StopRecordButton;

	public Button PauseRecordButton;

	public Button ShowWievButton;

	public Text ShowWievLeble;
	public RectTransform RectPanel;

	public Slider LoadingSlider;

	[Space(10)]
	public   float  TimeToActivateButton = 6;

	public   float  cooldown;

	private bool recFirstVideo;

	private DateTime recordingStartedAt;

	private RectTransform sliderRectTransform;

	private bool isDrag;

	private void Start()
	{
		DontDestroyOnLoad(gameObject);

		RecordButton.onClick.AddListener(() => ActivateRecMenuState(false));

		StartRecordButton.onClick.AddListener(StartRecording);

		StopRecordButton.onClick.AddListener(StopRecording);

		PauseRecordButton.onClick.AddListener(PauseRecording);

		ShowWievButton.onClick.AddListener(ShowView);


		cooldown = TimeToActivateButton;

		// recFirstVideo is still false here, so the view button stays hidden until the first
		// recording has been stopped.
		ShowWievButton.gameObject.SetActive(recFirstVideo);

		LoadingSlider.maxValue = TimeToActivateButton;

		sliderRectTransform = LoadingSlider.GetComponent<RectTransform>();
	}

	private void StartRecording()
	{
		if (Kamcord.IsPaused())
		{
			Kamcord.Resume();
		}
		else
		{
			Kamcord.StartRecording();

			// This is set only on a fresh start, not on resume, so the measured length also
			// includes paused time.
			recordingStartedAt = DateTime.Now;
		}

		RectPanel.gameObject.SetActive(false);

		StartRecordButton.gameObject.SetActive(false);
	}

	private void PauseRecording()
	{
		Kamcord.Pause();

		StartRecordButton.gameObject.SetActive(true);
		RectPanel.gameObject.SetActive(false);
	}

	private void StopRecording()
	{
		Kamcord.StopRecording();

		var duration = DateTime.Now - recordingStartedAt;
		var durAsSecs = duration.TotalSeconds;

		 // The duration is formatted with two decimals, so 12.345 seconds becomes "12.35".
		 var title = "SumoKing - " + durAsSecs.ToString("F2") + " sec";

		Kamcord.SetVideoTitle(title);

		StartRecordButton.gameObject.SetActive(true);
		recFirstVideo = true;
		ShowWievButton.gameObject.SetActive(true);

	}


	private void ActivateRecMenuState(bool val)
	{
		ShowWievLeble.text = LanguageManager.Instance.GetTranslateFromIndex("RecorderShare");

		if (val == true)
		{
			RectPanel.gameObject.SetActive(true); // Activation "Rec status Panel"
		}
		else
		{
			RectPanel.gameObject.SetActive(false);  // Deactivate "Rec status Panel"

			if (Kamcord.IsRecording())
			{
				StopRecording();
			}
		}
	}

	private void ShowView()
	{
		RectPanel.gameObject.SetActive(false);
		Kamcord.ShowView();
	}

	private void Update()
	{
		if (Input.GetMouseButton(0) && isDrag == false)
		{
			LoadingSlider.value += Time.deltaTime;

			cooldown -= Time.deltaTime;

			// With the default 6 s, the slider appears after 1 s of holding and follows the
			// pointer, offset to the right by half its width.
			if (cooldown <= TimeToActivateButton - 1)
			{
				LoadingSlider.gameObject.SetActive(true);

				sliderRectTransform.position = Input.mousePosition + new Vector3(sliderRectTransform.rect.size.x / 2, 0, 0);
			}


			// This is reached after a full TimeToActivateButton seconds of holding. The timer and
			// slider reset, so opening the panel again needs another full hold.
			if (cooldown <= 0)
			{
				cooldown = TimeToActivateButton;

				RectPanel.position = Input.mousePosition;

				ActivateRecMenuState(true);

				LoadingSlider.gameObject.SetActive(false);

				LoadingSlider.value = 0;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{

			cooldown = TimeToActivateButton;
			LoadingSlider.gameObject.SetActive(false);

			LoadingSlider.value = 0;
		}

	}

	public void OnDrag(PointerEventData eventData)
	{
		// While this is set, Update stops counting the hold, so dragging the panel does not also
		// open the menu.
		isDrag = true;

		RectPanel.position = Input.mousePosition;

	}
	public void OnEndDrag(PointerEventData eventData)
	{
		isDrag = false;
	}

}

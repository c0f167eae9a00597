// Stand-in for the Unity engine's UI (not on this machine): events, pointer handlers and the UI controls the scripts use.
// Nothing is drawn; the host calls the pointer handlers and reads what the controls hold.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners in the order added; one that throws is logged and the rest still run.</summary>
	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				try { call(); }
				catch (Exception e) { Engine.ReportError(e); }
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				try { call(arg0); }
				catch (Exception e) { Engine.ReportError(e); }
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class PointerEventData { }

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		private float fill = 1;
		public Sprite sprite;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp(value, 0, 1); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : UIBehaviour
	{
		private Image targetImage;
		public bool interactable = true;
		/// <summary>The Image that shows the control, by default the one on its own object.</summary>
		public Image image { get { return targetImage != null ? targetImage : GetComponent<Image>(); } set { targetImage = value; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>A click does nothing while the button is not interactable or not active.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	/// <summary>Value is kept within minValue and maxValue.</summary>
	public class Slider : Selectable
	{
		private float current;
		public float minValue = 0;
		public float maxValue = 1;
		public float value { get { return Mathf.Clamp(current, minValue, maxValue); } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	/// <summary>Text is cut to characterLimit (0: none); a change is announced to onValueChange.</summary>
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		private string current = "";
		public int characterLimit;
		public OnChangeEvent onValueChange = new OnChangeEvent();

		public string text
		{
			get { return current; }
			set
			{
				string next = value ?? "";
				if (characterLimit > 0 && next.Length > characterLimit) next = next.Substring(0, characterLimit);
				if (next == current) return;
				current = next;
				onValueChange.Invoke(next);
			}
		}
	}
}

// Stand-in for Unity's UI package (uGUI, namespace UnityEngine.UI): only the members the game, host and tests use.
// Nothing is drawn; the components hold their values. Fields follow Unity's m_ names so Instantiate copies them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	public class Image : Graphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1.0f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// As in Unity, the fill is clamped to 0..1.
		public float fillAmount { set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		// A tap is played by calling button.onClick.Invoke().
		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class InputField : Selectable
	{
		[System.Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		// As in Unity, setting a different text raises onValueChanged with the new text.
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (m_Text == v)
					return;
				m_Text = v;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
	}
}

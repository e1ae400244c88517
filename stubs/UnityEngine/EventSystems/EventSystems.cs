// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, their event data, UIBehaviour, and tap and drag helpers for the host.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public GameObject pointerPress { get; set; }

		public PointerEventData(GameObject pressed) { pointerPress = pressed; }
	}

	/// <summary>Base of the UI components.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	/// <summary>Stand-in only (no engine counterpart): what one touch or drag on an object does.</summary>
	public static class Pointer
	{
		/// <summary>Touches the object: OnPointerDown then OnPointerClick on each enabled behaviour of the object that
		/// handles them (a Button runs onClick if interactable, a Toggle flips). False when the object is not active.</summary>
		public static bool Tap(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return false;
			var data = new PointerEventData(target);
			foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
				if (Usable(h)) h.OnPointerDown(data);
			foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>())
				if (Usable(h)) h.OnPointerClick(data);
			return true;
		}

		/// <summary>A finger held at a screen position, dragged from the object: OnDrag on each enabled behaviour of the
		/// object that handles it. False when the object is not active.</summary>
		public static bool Drag(GameObject target, Vector2 position)
		{
			if (target == null || !target.activeInHierarchy) return false;
			var data = new PointerEventData(target) { position = position };
			foreach (IDragHandler h in target.GetComponents<IDragHandler>())
				if (Usable(h)) h.OnDrag(data);
			return true;
		}

		static bool Usable(object handler)
		{
			Behaviour b = handler as Behaviour;
			return b == null || b.isActiveAndEnabled;
		}
	}
}

// Stand-in for the Unity engine's UI and event system: the UI components are plain holders, and
// EventSystem hands a pointer's moves, presses and drags to the handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class RawImage : Component
	{
		public Texture texture;
		public Rect uvRect;
		public bool raycastTarget = true;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerEnterHandler { void OnPointerEnter (PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit (PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick (PointerEventData eventData); }
	public interface IDragHandler { void OnDrag (PointerEventData eventData); }

	public static class EventSystem
	{
		static List<GameObject> hovered = new List<GameObject> ();
		static PointerEventData data = new PointerEventData ();

		/// <summary>
		/// The pointer moves over the object (null: over none): the objects it leaves get exit,
		/// then those it comes to get enter, the object and each of its parents.
		/// </summary>
		public static void Move (GameObject target)
		{
			List<GameObject> chain = new List<GameObject> ();
			for (Transform t = target?.transform; t != null; t = t.parent) {
				chain.Add (t.gameObject);
			}
			hovered.FindAll (o => !chain.Contains (o)).ForEach (o => o.GetComponent<IPointerExitHandler> ()?.OnPointerExit (data));
			chain.FindAll (o => !hovered.Contains (o)).ForEach (o => o.GetComponent<IPointerEnterHandler> ()?.OnPointerEnter (data));
			hovered = chain;
			data.position = target == null ? Vector2.zero : new Vector2 (target.transform.position.x, target.transform.position.y);
		}

		/// <summary>
		/// Press on target, drag over release_over, release there: a click when that is the
		/// pressed object. Each event goes to the first handler up the object's parents.
		/// </summary>
		public static void Press (GameObject target, GameObject release_over)
		{
			Move (target);
			Handler<IPointerDownHandler> (target)?.OnPointerDown (data);
			if (release_over != target) {
				Move (release_over);
				Handler<IDragHandler> (target)?.OnDrag (data);
			}
			Handler<IPointerUpHandler> (target)?.OnPointerUp (data);
			if (release_over == target) {
				Handler<IPointerClickHandler> (target)?.OnPointerClick (data);
			}
		}

		static T Handler<T> (GameObject o) where T : class
		{
			for (Transform t = o.transform; t != null; t = t.parent) {
				T handler = t.GetComponent<T> ();
				if (handler != null) {
					return handler;
				}
			}
			return null;
		}
	}
}

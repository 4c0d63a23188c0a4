// Stand-in for the Unity engine (not Unity itself): the UI parts the scripts use. The event system
// turns the host's Submit and arrow presses into button clicks and selection moves.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
        /// <summary>Stands in for the inspector's EventTrigger "Select" entry: runs when the event system selects the button.</summary>
        public UnityEvent onSelect = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> active = new List<EventSystem>();
        public static EventSystem current => active.Count > 0 ? active[0] : null;
        internal static void Reset() => active.Clear();

        GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selection)
        {
            if (selected == selection) return;
            selected = selection;
            selection?.GetComponent<Button>()?.onSelect.Invoke();
        }

        void OnEnable() => active.Add(this);
        void OnDisable() => active.Remove(this);

        void Update()
        {
            Button button = selected != null && selected.activeInHierarchy ? selected.GetComponent<Button>() : null;
            if (Input.GetButtonDown("Submit") && button != null && button.interactable) button.onClick.Invoke();
            if (selected == null || !selected.activeInHierarchy) return;
            if (Input.GetKeyDown(KeyCode.UpArrow)) Move(1);
            if (Input.GetKeyDown(KeyCode.DownArrow)) Move(-1);
        }

        /// <summary>Selects the nearest active interactable button above (1) or below (-1) the selection.</summary>
        void Move(int direction)
        {
            float y = selected.transform.position.y;
            Button next = World.objects.Where(g => g.live && g.activeInHierarchy)
                .Select(g => g.GetComponent<Button>()).Where(b => b != null && b.interactable)
                .Where(b => (b.transform.position.y - y) * direction > 1e-4f)
                .OrderBy(b => System.Math.Abs(b.transform.position.y - y)).FirstOrDefault();
            if (next != null) SetSelectedGameObject(next.gameObject);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts import this namespace but call none of it; they load scenes through Application.</summary>
    public static class SceneManager { }
}

/*
 * Counts how many files sit in a container by testing drag-start and drop points against bounds
 * captured in Init, so Init must run before any drag or drop is reported.
 */
using UnityEngine;

namespace Assets.Minigames.CopyBeforeDie.Scripts
{
    public class Container : MonoBehaviour
    {
        public int filesInContainer;

        public Bounds bounds;

        public void Init(int files = 0)
        {
            filesInContainer = files;
            bounds = GetComponent<SpriteRenderer>().bounds;
        }

        public void OnDrag(Vector2 pos)
        {
            if (bounds.Contains(pos))
            {
                filesInContainer--;
            }
        }
        public void OnDrop(Vector2 pos)
        {
            if (bounds.Contains(pos))
            {
                filesInContainer++;
            }
        }
    }
}

/*
 * Checks three helpers in isolation: component copying onto another object, a growing object pool,
 * and the worm's swipe launch in the BugWormShooter level. The first two build bare GameObjects
 * directly, while the worm test drives the level through Driver with a fixed seed and pointer
 * commands aimed at the worm's position.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ToolsTests : EngineTest
    {
        [Fact]
        public void CopyComponentCopiesFieldsOntoAnAddedOrPresentComponentAndKeepsTheName()
        {
            var original = new GameObject("Original").AddComponent<LevelSettingsEditor>();
            original.model = new LevelConfig.Model { sceneName = "ManyButtons", time = 7 };
            var destination = new GameObject("Destination");

            // The destination has no editor yet, so CopyComponent must add one and return it.
            LevelSettingsEditor added = Utils.Copy.CopyComponent(original, destination);

            Assert.Same(added, destination.GetComponent<LevelSettingsEditor>());
            // Same, not Equal: the copied model field refers to the original's instance.
            Assert.Same(original.model, added.model);
            Assert.Equal("Destination", destination.name);

            original.model = new LevelConfig.Model { sceneName = "Reminder" };
            // The second copy onto the same object reuses the present component instead of adding
            // another.
            LevelSettingsEditor again = Utils.Copy.CopyComponent(original, destination);

            Assert.Same(added, again);
            Assert.Single(destination.GetComponentsInChildren<LevelSettingsEditor>());
            Assert.Equal("Reminder", again.model.sceneName);
        }

        [Fact]
        public void ObjectsPoolHandsOutActiveObjectsGrowsWhenEmptyAndTakesThemBackInactive()
        {
            GameObject prefab = Engine.Prefab(new GameObject("Effect"));
            var parent = new GameObject("Pool");
            var pool = new ObjectsPool(2, prefab, parent);

            Assert.Equal(2, parent.transform.childCount);
            // The pool's root stays active while both preallocated children start inactive.
            Assert.All(parent.GetComponentsInChildren<Transform>(true), t => Assert.Equal(t == parent.transform, t.gameObject.activeSelf));

            GameObject first = pool.GetObject();
            GameObject second = pool.GetObject();
            // A third request on a pool of two makes a new object under the same parent, raising
            // the child count to 3.
            GameObject grown = pool.GetObject();

            Assert.True(first.activeSelf && second.activeSelf && grown.activeSelf);
            Assert.NotSame(first, second);
            Assert.Equal(3, parent.transform.childCount);
            Assert.Same(parent.transform, grown.transform.parent);

            // Returning an object deactivates it, and the next request hands that same object out
            // again.
            pool.AddObject(first);
            Assert.False(first.activeSelf);
            Assert.Same(first, pool.GetObject());
        }

        [Fact]
        public void ARefusedSwipeLeavesTheWormLaunchable()
        {
            using var d = new Driver(prefsFile, "--level", "BugWormShooter", "--seed", "3");
            d.Do("wait 0.2");
            GameObject worm = Driver.Find("Worm(Clone)");
            Vector2 at = worm.transform.position;
            // A downward drag of 0.9 units is refused and leaves the worm where it was.
            d.Do(Driver.Mouse("down", at), Driver.Mouse("move", at + Vector2.down * 0.9f), "up", "wait 0.2");
            Assert.Equal(at, (Vector2)worm.transform.position);

            d.Do(Driver.Mouse("down", at), Driver.Mouse("move", at + Vector2.up * 1.6f), "up", "wait 0.3");
            // An upward drag of 1.6 units launches it, and after 0.3 seconds it is more than one
            // unit higher.
            Assert.True(worm.transform.position.y > at.y + 1f);
        }
    }
}

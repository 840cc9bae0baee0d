/*
 * Places a set number of user markers on points of a 2D edge collider when the map wakes, and
 * gives each a device name drawn without repeats from a built-in list. SubscribeAllButtons sends
 * each marker press to MapUIController's hack panel and hands the caller's action to that panel's
 * hack button, so it has to run after Awake has created the markers. The hackers button is enabled
 * only when the shared UsersList already holds entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Map
{
    public class MapController : MonoBehaviour
    {
        private List<User> _users = new List<User>();
        
        [SerializeField] private EdgeCollider2D parentEdge;
        [SerializeField] private Transform usersContainer;
        [SerializeField] private GameObject userPrefab;
        [SerializeField, Range(2, 10)] private int usersCount = 4;
        
        [SerializeField] private MapUIController UIController;
        
        [SerializeField] private UsersList list;
        
        [SerializeField] private Button hackersButton;
        
        private List<string> _userNames = new List<string>() {"IPhone 13 Pro","IPhone XS", "IPhone 7", "IPhone 8", "IPhone 12 Pro Max", "Xiaomi 11 Note Pro",
            "Google Pixel 4XL", "Honor 7A", "Honor 7A Pro", "IPhone 14 Pro", "IPhone X","IPhone XR", 
            "Samsung Galaxy A30", "Samsung Galaxy A40", "Samsung Galaxy A50", "Samsung Galaxy A51", "Samsung Galaxy A70", 
            "Samsung Galaxy A71", "OnePlus 2", "OnePlus 5", "OnePlus 5T", "OnePlus 6", "OnePlus 6T","OnePlus Nord N10" ,
            "OnePlus One", "Pixel 2", "Pixel 3", "Pixel 4", "Pixel 5", "Pixel 6/6 Pro", "Pixel 7"};
        
        private void Awake()
        {
            GenerateUsers();
            hackersButton.interactable = list.users.Count > 0;
            hackersButton.onClick.AddListener(() => {Sound.SoundManager.Instance.MakeSound(SoundType.UIClick);} );
        }

        private void GenerateUsers()
        {
            var names = new List<string>(_userNames);
            _users.Clear();
            int shift = UnityEngine.Random.Range(1, parentEdge.points.Length);
            // Keeps every k-th point, where k is the point count divided by usersCount, starting
            // at a random phase; e.g. 20 points, 4 users and shift 3 give (i + 3) % 5 == 0,
            // keeping indices 2, 7, 12 and 17.
            var points = parentEdge.points.Where((p, i) => (i + shift) % (parentEdge.points.Length / usersCount) == 0).ToList();
            // When integer division leaves too few points, it falls back to the odd-index points
            // (1, 3, 5, ...) passed through Shuffle.
            if (points.Count < usersCount)
            {
                points = parentEdge.points.Where((p, i) => (i + 1) % 2 == 0).Shuffle().ToList();
            }

            var targetLocalScale = parentEdge.transform.localScale.x;
            for (int i = 0; i < usersCount; i++)
            {
                // Each local edge point is multiplied by the collider's x scale, and the marker
                // gets the inverse scale, e.g. a scale of 2 gives markers of 0.5.
                var obj = Instantiate(userPrefab, targetLocalScale * points[i], Quaternion.identity, usersContainer);
                obj.transform.localScale = Vector2.one * (1 / targetLocalScale);
                var randomNameIndex = UnityEngine.Random.Range(0, names.Count);
                var user = obj.GetComponent<User>();
                user.Init(names[randomNameIndex]);
                // Removing the picked name keeps marker names unique; the inspector range caps
                // usersCount at 10, below the 31 names.
                names.RemoveAt(randomNameIndex);
                _users.Add(user);
            }
        }

        public void SubscribeAllButtons(UnityAction<UserInfo> action)
        {
            for (int i = 0; i < _users.Count; i++)
            {
                // RemoveAllListeners comes first, so repeated calls leave each marker with a
                // single ShowHackPanel listener. The action parameter goes only to the hack
                // button.
                _users[i].onUserPress.RemoveAllListeners();
                _users[i].onUserPress.AddListener(ShowHackPanel);
            }
            UIController.SubscribeOnHackButtonPress(action);
        }

        private void ShowHackPanel(string _name, string systemName, string ip)
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.UIClick);
            UIController.ShowHackPanel(_name, systemName, ip);
        }
    }
}

/*
 * Runs the minigame where the player swipes to cut links between users and a wifi point, keeping
 * only the link of the green, necessary user. Init sizes a collider to the central part of the
 * view, uses its bounds as the spawn area, and places the wifi and three users. StartLevel enables
 * cutting. Each finished swipe becomes a segment that is tested against every remaining link.
 * Cutting the necessary link fails the level at once, and leaving only that link succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Sound;

namespace Assets.Minigames.NetClearing.Scripts
{
    public class NetClearingController : LevelController
    {
        [SerializeField] private Transform _wifiPrefab;
        [SerializeField] private User _userPrefab;
        [SerializeField] private LineRenderer _lineRenderer;

        private string[] _userNames;
        private Vector2 _startMousePosition;
        private Vector2 _endMousePosition;
        [SerializeField] private BoxCollider2D _collider;
        [SerializeField] private MouseTouch _mouseTouch;
        private Bounds _spawnBounds;
        private int _usersCount;

        private List<User> _users;
        private Vector2 _screenSize;
        private bool _canCut;

        public override void Init(LevelConfig.Model info)
        {
            _userNames = new string[]
            {
                "abc", "capybara", "user", "unity",
                "batman", "gigachad", "patrickBayman",
                "Heizenberg", "sigma", "griffit",
                "gats", "vtooscaletta", "admin"
            };
            // This is the horizontal distance between 5% and 95% of the view width, so a view 20
            // units wide gives 18. The vertical size spans 15% to 85% of the height.
            _screenSize.x = Vector2.Distance(
                LevelCamera.ViewportToWorldPoint(new Vector2(0.05f, 0)),
                LevelCamera.ViewportToWorldPoint(new Vector2(0.95f, 0))
            );
            _screenSize.y = Vector2.Distance(
                LevelCamera.ViewportToWorldPoint(new Vector2(0, 0.15f)),
                LevelCamera.ViewportToWorldPoint(new Vector2(0, 0.85f))
            );
            _mouseTouch.Init(OnTouchStart, OnTouchMove, OnTouchEnd);
            _collider.size = new Vector2(_screenSize.x, _screenSize.y);
            // Read after resizing, so spawning uses the new size. The bounds are in world space.
            _spawnBounds = _collider.bounds;
            _users = new List<User>();
            _usersCount = 3;

            SpawnUsers();

            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd());

            _canCut = true;
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (result) { print("succes"); }
            else { print("fail"); }
            if (timer != null) { StopCoroutine(timer); }
            _canCut = false;
            if (result)
            {
                SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }
            onFinish?.Invoke(result);
        }

        /// <summary>
        /// Draws a random point in the spawn area and redraws it by recursion while it is closer
        /// than 6 units to the wifi or too close in angle to a user already placed.
        /// </summary>
        private Vector2 SetUserPosition(int i, Vector2 wifiPos)
        {
            Vector2 pos = new Vector2(
                UnityEngine.Random.Range(_spawnBounds.min.x, _spawnBounds.max.x),
                UnityEngine.Random.Range(_spawnBounds.min.y, _spawnBounds.max.y)
            );

            bool resetNeed = false;

            if (i > 0)
            {
                foreach (User user in _users)
                {
                    // Measures the signed angle between the two positions as vectors from the
                    // world origin, with wifiPos as the axis. Any result up to 20 degrees, every
                    // negative one included, forces a redraw.
                    if (Vector3.SignedAngle(pos, user.transform.position, wifiPos) <= 20f)
                    {
                        resetNeed = true;
                        break;
                    }
                }
            }
            if (Vector2.Distance(pos, wifiPos) < 6f)
            {
                resetNeed = true;
            }
            return resetNeed ? SetUserPosition(i, wifiPos) : pos;
        }
        private void SpawnUsers()
        {
            Vector2 wifiPos = new Vector2(
                UnityEngine.Random.Range(_spawnBounds.min.x, _spawnBounds.max.x),
                UnityEngine.Random.Range(_spawnBounds.min.y, _spawnBounds.max.y)
            );
            Transform wifi = Instantiate(_wifiPrefab, wifiPos, Quaternion.identity, placeholder);
            // This is chosen once before the loop, so exactly one user is necessary.
            int necessaryInd = UnityEngine.Random.Range(0, _usersCount);
            for (int i = 0; i < _usersCount; i++)
            {
                Vector2 pos = SetUserPosition(i, wifiPos);

                string name = _userNames[UnityEngine.Random.Range(0, _userNames.Length)];
                User user = Instantiate(_userPrefab, pos, Quaternion.identity, placeholder);

                if (i == necessaryInd)
                {
                    user.Init(wifi.position, name, true);
                }
                else
                {
                    user.Init(wifi.position, name);
                }
                _users.Add(user);
            }
        }

        /// <summary>
        /// Touches only take effect between StartLevel and FinishLevel; all others are ignored.
        /// </summary>
        private void OnTouchStart(Vector2 mousePosition)
        {
            if (_canCut)
            {
                _startMousePosition = mousePosition;
                _lineRenderer.SetPosition(0, _startMousePosition);
            }
        }
        private void OnTouchMove(Vector2 mousePosition)
        {
            if (_canCut)
            {
                _lineRenderer.SetPosition(1, mousePosition);
            }
        }
        private void OnTouchEnd(Vector2 mousePosition)
        {
            if (_canCut)
            {
                _endMousePosition = mousePosition;
                _lineRenderer.SetPosition(1, _endMousePosition);
                CheckRemoveUsers();
                // Setting both points to zero collapses the drawn swipe to a zero-length line
                // before the next swipe.
                _lineRenderer.SetPosition(0, Vector2.zero);
                _lineRenderer.SetPosition(1, Vector2.zero);
                // Success needs every other link cut while the necessary one survives; with 3
                // users that takes 2 removals. A cut necessary link has already ended the level.
                if (_canCut && _users.Count == 1) { FinishLevel(true); }
            }
        }
        private void CheckRemoveUsers()
        {
            // Cut users are collected first and removed after the loop, because removing from
            // _users while iterating over it would throw.
            List<User> usersToRemove = new List<User>();
            foreach (User user in _users)
            {
                if (GetLineIntersection(
                    _startMousePosition,
                    _endMousePosition,
                    user.GetLineStart(),
                    user.GetLineEnd()))
                {
                    SoundManager.Instance.MakeSound(SoundType.EnergyCut);
                    user.RemoveLine();
                    usersToRemove.Add(user);
                    // FinishLevel sets _canCut to false, which stops the success check in
                    // OnTouchEnd. Other users cut in the same swipe are still removed.
                    if (user.GetIsNecessary())
                    {
                        FinishLevel(false);
                    }
                }
            }
            usersToRemove.ForEach(user => _users.Remove(user));
        }

        /// <summary>
        /// Tests for segment intersection in parametric form. The denominator is the cross product
        /// of the two direction vectors and is zero for parallel or collinear segments, which count
        /// as no hit. s and t are the parameters on the link and the swipe, scaled by the
        /// denominator, and the sign tests keep both within 0..denominator without dividing. For
        /// example, swipe (0,0)-(2,0) and link (1,-1)-(1,1) give a denominator of 4, s of 2 and t
        /// of 2, so the segments meet at their midpoints and the result is true.
        /// </summary>
        private bool GetLineIntersection(Vector2 firstLineStart,
            Vector2 firstLineEnd,
            Vector2 secondLineStart,
            Vector2 secondLineEnd)
        {
            float p0_x = firstLineStart.x;
            float p0_y = firstLineStart.y;
            float p1_x = firstLineEnd.x;
            float p1_y = firstLineEnd.y;
            float p2_x = secondLineStart.x;
            float p2_y = secondLineStart.y;
            float p3_x = secondLineEnd.x;
            float p3_y = secondLineEnd.y;

            float s1_x, s1_y, s2_x, s2_y;
            s1_x = p1_x - p0_x;
            s1_y = p1_y - p0_y;
            s2_x = p3_x - p2_x;
            s2_y = p3_y - p2_y;

            float s, t;
            float denominator = (-s2_x * s1_y + s1_x * s2_y);
            if (denominator == 0)
            {
                return false;
            }
            bool s_numer_g_0 = denominator > 0;

            s = (-s1_y * (p0_x - p2_x) + s1_x * (p0_y - p2_y));
            if ((s < 0) == s_numer_g_0)
            {
                return false; // No collision
            }
            t = (s2_x * (p0_y - p2_y) - s2_y * (p0_x - p2_x));
            if ((t < 0) == s_numer_g_0)
            {
                return false; // No collision
            }
            if (((s > denominator) == s_numer_g_0) || ((t > denominator) == s_numer_g_0))
            {
                return false; // No collision
            }
            return true;

        }

    }
}

/*
 * Fills one row of the hacked-users list from a UserInfo and shows its time, given in seconds, as
 * minutes and seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class UserUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _userName;
        [SerializeField] private TextMeshProUGUI _userSystem;
        [SerializeField] private TextMeshProUGUI _userTime;

        public void Init(UserInfo info)
        {
            _userName.text = info.name;
            _userSystem.text = info.system;
            _userTime.text = ParseTime(info.time);
        }

        private string ParseTime(int time)
        {
            var minute = time / 60;
            var second = time % 60;

            // Single digits get a leading zero; e.g. 125 gives 2 and 5, shown as 02:05. Minutes
            // are not capped, so 6000 shows 100:00.
            var minutesText = minute > 9 ? minute.ToString() : $"0{minute}";
            var secondText = second > 9 ? second.ToString() : $"0{second}";
                
            return minutesText + ":" + secondText;
        }
    }
}

/*
 * Shows a panel with one map user's details and makes its hack button report that user.
 * ShowHackPanel stores the last name and system shown, and the hack button's listener reads them
 * at press time. So a press reports whichever user was shown last, with time 0. The exit button
 * quits the application.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Map
{
    public class MapUIController : MonoBehaviour
    {
        [SerializeField] private GameObject hackPanel;
        [SerializeField] private TextMeshProUGUI userNameText;
        [SerializeField] private TextMeshProUGUI userSystemText;
        [SerializeField] private TextMeshProUGUI userIPText;
        [SerializeField] private Button hackButton;
        [SerializeField] private Button exitButton;
        
        private string userName;
        private string userSystem;
        
        private void Start()
        {
            hackPanel.SetActive(false);
            exitButton.onClick.AddListener(ExitGame);
        }

        public void ShowHackPanel(string _name, string system, string ip)
        {
            hackPanel.SetActive(true);
            SetUserInfo(_name, system, ip);
            userSystem = system;
            userName = _name;
        }

        private void SetUserInfo(string name, string system, string ip)
        {
            userNameText.text = name;
            userSystemText.text = system;
            userIPText.text = ip;
        }

        public void SubscribeOnHackButtonPress(UnityAction<UserInfo> action)
        {
            // Clearing first means only the action from the latest call is invoked; earlier
            // subscriptions are dropped.
            hackButton.onClick.RemoveAllListeners();
            hackButton.onClick.AddListener(() =>
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.UIClick);
                action?.Invoke(new UserInfo() { name = userName, system = userSystem, time = 0});
            });
        }

        private void ExitGame()
        {
            Application.Quit();
        }
    }
}

/*
 * A clickable map marker that shows a device name and, when clicked while the pointer is not over
 * UI, raises onUserPress with a generated code, the device name and a random IP, in that order.
 * Init must run before a click so these values exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Map
{
    public class User : MonoBehaviour
    {
        public UnityEvent<string, string, string> onUserPress = new UnityEvent<string, string, string>();

        [SerializeField] private TextMesh textMesh;

        private string userSystemName;
        private string userName;
        private string userIP;

        public void Init(string name)
        {
            textMesh.text = name;
            userSystemName = name;
            // The device name goes into userSystemName, while userName receives the random code.
            userName = GenerateUserSystemName();
            userIP = GenerateUserIP();
        }

        private string GenerateUserSystemName()
        {
            int length = Random.Range(8, 16);
            string result = "";
            for (int i = 0; i < length; i++)
            {
                // Each character is a digit (codes 48-57) or an uppercase letter (65-90) with even
                // odds, since int Random.Range excludes its upper bound; the length is 8 to 15.
                int randomCode1 = Random.Range(48, 58);
                int randomCode2 = Random.Range(65, 91);
                int randomShift = Random.Range(1, 3);
                result += (char)(randomShift == 1 ? randomCode1 : randomCode2);
            }
            return result;
        }

        private string GenerateUserIP()
        {
            string result = "192.";
            for (int i = 0; i < 3; i++)
            {
                // Each of the three octets after 192 is 0 to 254 (exclusive upper bound), e.g.
                // 192.10.0.254.
                int num = Random.Range(0, 255);
                result += num;
                if (i != 2)
                {
                    result += ".";
                }
            }

            return result;
        }

        private void OnMouseDown()
        {
            // Ignores the click when the pointer is over a UI element, so pressing an overlay
            // panel does not also select the marker behind it.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                onUserPress?.Invoke(userName, userSystemName, userIP);
            }
        }
    }
}

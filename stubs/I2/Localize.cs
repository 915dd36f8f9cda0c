// Stand-in for I2 Localization (translation package): the component that localizes a Text.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation being applied; LocalizeEvent listeners may rewrite it.</summary>
        public static string MainTranslation;

        public string mTerm;
        public UnityEvent LocalizeEvent = new UnityEvent();

        public string Term
        {
            get => mTerm;
            set
            {
                mTerm = value;
                OnLocalize();
            }
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }
            MainTranslation = LocalizationManager.GetTranslation(mTerm);
            LocalizeEvent.Invoke();
            // Only a UI Text is written here; I2's Localize also drives other targets such as
            // TextMeshPro.
            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.text = MainTranslation ?? string.Empty;
            }
        }
    }
}

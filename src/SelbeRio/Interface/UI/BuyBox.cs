/*
 * Panel for getting the full version, either by opening the shop page or by entering a license
 * key. Awake swaps the English message texts for the current language, and Start wires the
 * buttons. activateProduct checks the key locally, hands it to a DRM Activator and locks the
 * inputs. HandleActivationStatusChanged unlocks them; on ACTIVATED it stores ownership and DRM
 * state and loads the DRM scene, and on other statuses it shows an error with a code and the
 * activator's meta text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SelbeRio.Interface.Navigation;
using SelbeRio.Data;
using SelbeRio.Events;

namespace SelbeRio.Interface.UI
{
	public class BuyBox : InterfaceCanvasElement 
	{
		public GameObject questionPanel;
		public GameObject codePanel;

		public Button closeButton;

		public Button buyButton;

        public Button showActivateButton;
        public Button activateButton;
        public InputField codeInputField;
        public Text activateErrorText;

        /// <summary>
        /// Awake replaces these defaults with the current language's texts.
        /// </summary>
        public string INVALID_KEY = "Invalid license key.";
        public string ERROR_OCCURED = "Error occurred while validating your license key. Check your internet connection and try again.";
        public string DEMO_OCCURED = "Your license key is either invalid or was used already.";
        public string PLEASE_WAIT = "Verifying your license key. Please wait...";

        private ISettings settings;

		// Use this for initialization
        public void Awake()
        {
            // Calling base.Awake keeps the Canvas lookup from InterfaceCanvasElement.
            base.Awake();
            INVALID_KEY = LanguageProvider.currentLanguage.getText("INVALID_KEY");
            ERROR_OCCURED = LanguageProvider.currentLanguage.getText("KEY_ERROR_OCCURED");
            DEMO_OCCURED = LanguageProvider.currentLanguage.getText("KEY_DEMO_OCCURED");
            PLEASE_WAIT = LanguageProvider.currentLanguage.getText("PLEASE_WAIT");
        }

		public void Start () 
		{
            settings = SettingsFactory.Settings;

            // The buy button is optional; the other buttons are used without a null check.
            if (buyButton != null)
                buyButton.onClick.AddListener(delegate
                {
                    Application.OpenURL("https://www.softpublisher.example/soft.php?id="+ProductConfig.getInstance().PRODUCT_ID);
                });
            showActivateButton.onClick.AddListener(delegate
            {
                    questionPanel.SetActive(false);
                codePanel.SetActive(true);

                activateErrorText.text = string.Empty;

            });


            
            activateButton.onClick.AddListener(activateProduct);


            

            closeButton.onClick.AddListener(closeMe);
		}

        private void activateProduct()
        {
            // Both the key and the alphabet are uppercased, so keys typed in lowercase are
            // accepted.
            string key = codeInputField.text.ToUpper();

            string alphabet = "0123456789qwertyuiopasdfghjklzxcvbnm-";
            alphabet = alphabet.ToUpper();

            // The activator is created before the checks so that local rejections can append its
            // getMeta text.
            SelbeRio.Interface.DRM.Activator activator = new SelbeRio.Interface.DRM.Activator(this);

            // "abcd-efgh-1" has 11 characters and passes both checks; "abcd-efgh" fails with code
            // 0; "ABCD_EFGH-1" fails with code 1 at the underscore.
            if (key.Length != 11)
            {
                activateErrorText.text = INVALID_KEY + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_0") + activator.getMeta();
                return;
            }
            else
            {
                foreach (char c in key)
                    if (!alphabet.Contains(c.ToString()))
                    {
                        activateErrorText.text = INVALID_KEY + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_1") + activator.getMeta();
                        return;
                    }
            }

            activateErrorText.text = PLEASE_WAIT;

            // The handler is attached before Activate, so a status change raised during the call
            // is not missed.
            activator.ActivationStatusChanged += HandleActivationStatusChanged;
            activator.Activate(key);

            // The inputs stay locked until a status arrives, so a second request cannot start
            // meanwhile.
            codeInputField.interactable = false;
            activateButton.interactable = false;

        }

        void HandleActivationStatusChanged(SelbeRio.Interface.DRM.Activator.Status status, SelbeRio.Interface.DRM.Activator activator, SelbeRio.Interface.DRM.Activator.ActivationRequest request)
        {

            codeInputField.interactable = true;
            activateButton.interactable = true;

            if (status == SelbeRio.Interface.DRM.Activator.Status.ACTIVATED)
            {

                // Ownership is recorded in settings before the DRM scene loads.
                settings.OwnsFullVersion = true;
                settings.UsedKeyToActivate = true;


                // Stores the server result's id together with the request's auth type, key and
                // auth code for later DRM checks.
                SelbeRio.Interface.DRM.Helpers.CodeDRMState state = new SelbeRio.Interface.DRM.Helpers.CodeDRMState();
                state.ID = activator.lastResult.id.ToString();
                state.authType = request.authType;
                state.key = request.key;
                state.authCode = request.auth;

                SelbeRio.Interface.DRM.Helpers.CodeDRMStorage storage = new SelbeRio.Interface.DRM.Helpers.CodeDRMStorage();
                storage.setState(state);

                UnityEngine.SceneManagement.SceneManager.LoadScene("DRM");
                return;
            }
            else if ( status == SelbeRio.Interface.DRM.Activator.Status.RELOAD)
            {
                // RELOAD loads the DRM scene without changing settings or stored state.
                UnityEngine.SceneManagement.SceneManager.LoadScene("DRM");
                return;
            }
            // DEMO shows error code 2; every other status that is not ACTIVATED or RELOAD shows
            // code 3.
            if (status == SelbeRio.Interface.DRM.Activator.Status.DEMO)
            {
                activateErrorText.text = DEMO_OCCURED + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_2") + activator.getMeta();
            }
            else
            {
                activateErrorText.text = ERROR_OCCURED + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_3") + activator.getMeta();
            }


            codeInputField.interactable = true;
            activateButton.interactable = true;
        }


		public override void closeMe ()
		{
			gameObject.SetActive(false);
            dispatchClosed();
		}

		public override void Activate ()
		{
			// Reopening always starts on the question panel, with mouse capture turned off while
			// the box is shown.
			gameObject.SetActive(true);
            codePanel.SetActive(false);
            questionPanel.SetActive(true);
			MouseEventProccessor.Instance.captureEvents = false;
		}
	}
}

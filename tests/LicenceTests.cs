/*
 * Tests the program's licence checks end to end. Each test loads a scene and lets the DRM
 * component run until the Interface scene is active. It then asserts on SaveDataManager's
 * OwnsFullVersion and on the requests that ActivationServer logged. StartIn must run first in
 * every test, because it points http_proxy at the server and clears the request log. The buy box
 * tests go on to type keys into BuyBox's input field, click its activate button and read the
 * outcome from its error text.
 */
using System;
using System.IO;
using System.Linq;
using ActivationServerStub;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Interface.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class LicenceTests
    {
        /// <summary>The init scene's part: the product config and the settings GlobalInit hands on, with the
        /// activation server stand-in behind the proxy setting and wmic's stand-in on the PATH.</summary>
        static void StartIn(string scene)
        {
            // Set before Host.Start, so the proxy is already in the environment when the scene
            // starts. The value ActivationServer.Start returns is used as the port after
            // 127.0.0.1.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ActivationServer.Start());
            Host.OnPath("wmic");
            Host.Start(scene);
            Host.ClearStatic(typeof(IDProvider), "instance");
            Host.Product();
            // Cleared last, under the same lock ServerRequests takes, so requests made while the
            // scene and product were set up don't count toward the tests' Assert.Empty and
            // Assert.Single.
            lock (ActivationServer.Requests) ActivationServer.Requests.Clear();
        }

        static string[] ServerRequests()
        {
            // ToArray copies the log while the lock is held, so callers can assert on the snapshot
            // without holding the lock.
            lock (ActivationServer.Requests) return ActivationServer.Requests.ToArray();
        }

        static void RunDRMScene()
        {
            new GameObject("DRM").AddComponent<DRM>();
            // Fails the test if the DRM component has not made Interface the active scene within
            // the limit of 10 given to RunUntil.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Interface", 10f));
        }

        [Fact]
        public void WithoutAStoredActivationTheProgramIsNotOwnedAndTheMenuLoads()
        {
            StartIn("DRM");
            RunDRMScene();
            Assert.False(SaveDataManager.getInstance().OwnsFullVersion);
            // With no stored activation, the DRM scene reaches the menu without sending the server
            // any request.
            Assert.Empty(ServerRequests());
        }

        [Fact]
        public void AStoredActivationIsCheckedWithTheServerWhichRefusesIt()
        {
            StartIn("DRM");
            // The stored state's fields show up in the check request: ID 17 gives check.php?ID=17,
            // and authType HW_ID gives type=HW_ID.
            new CodeDRMStorage().setState(new CodeDRMState { authType = CodeAuthType.HW_ID, key = "ABCDE-12345", ID = "17", authCode = "old", lastValidActivation = 0 });
            RunDRMScene();
            Assert.False(SaveDataManager.getInstance().OwnsFullVersion);
            // Assert.Single also proves the stored activation is checked exactly once on the way
            // to the menu.
            string check = Assert.Single(ServerRequests());
            Assert.Contains("/scripts/android/check.php?ID=17&auth=", check);
            Assert.Contains("&type=HW_ID&package=ro.example.learning&verif=", check);
        }

        /// <summary>The menu's buy box, reached as the app reaches it: through the DRM scene.</summary>
        static (BuyBox box, InputField field, Text error) BuyBoxScene()
        {
            StartIn("DRM");
            RunDRMScene();
            // Cleared again so the requests the DRM scene made don't count toward the buy box
            // tests.
            lock (ActivationServer.Requests) ActivationServer.Requests.Clear();
            var go = new GameObject("BuyBox");
            // Kept inactive while the fields are assigned, since Unity runs Awake and OnEnable of
            // a component added to an inactive object only once it is activated. By then every
            // reference is filled in.
            go.SetActive(false);
            BuyBox box = go.AddComponent<BuyBox>();
            box.questionPanel = new GameObject("question");
            box.codePanel = new GameObject("code");
            box.closeButton = new GameObject("close").AddComponent<Button>();
            box.showActivateButton = new GameObject("showActivate").AddComponent<Button>();
            box.activateButton = new GameObject("activate").AddComponent<Button>();
            box.codeInputField = new GameObject("code field").AddComponent<InputField>();
            box.activateErrorText = new GameObject("error").AddComponent<Text>();
            go.SetActive(true);
            // One frame lets the box start before the activate panel is opened through its button.
            Player.Step();
            box.showActivateButton.Click();
            return (box, box.codeInputField, box.activateErrorText);
        }

        [Fact]
        public void AWellFormedKeyIsSentAndTheRefusalIsShownWithItsErrorCode()
        {
            var (box, field, error) = BuyBoxScene();
            Assert.True(box.codePanel.activeSelf);
            Assert.False(box.questionPanel.activeSelf);
            // Typed in lower case. The request asserted below carries key=ABCDE-12345, so the key
            // is upper-cased before it is sent.
            field.text = "abcde-12345";
            box.activateButton.Click();
            // Right after the click the box shows PLEASE_WAIT and disables the button. The button
            // becomes interactable again only after the server's answer is handled, which the test
            // waits up to 5 for.
            Assert.Equal(LanguageProvider.currentLanguage.getText("PLEASE_WAIT"), error.text);
            Assert.False(box.activateButton.interactable);
            Assert.True(Player.RunUntil(() => box.activateButton.interactable, 5f));

            // The refusal text is the demo message, then error code 2, then the auth type, opening
            // with HW_ID(.
            Assert.StartsWith(LanguageProvider.currentLanguage.getText("KEY_DEMO_OCCURED") + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_2") + "HW_ID(", error.text);
            Assert.Contains("/scripts/android/activate.php?key=ABCDE-12345&auth=", Assert.Single(ServerRequests()));
            Assert.False(SaveDataManager.getInstance().OwnsFullVersion);
            Assert.Equal("Interface", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// ABCDE-1234 has only four characters after the dash and gives code 0. ABCDE_12345 has the
        /// same length as a valid key but an underscore as separator, and gives code 1.
        /// </summary>
        [Theory]
        [InlineData("ABCDE-1234", "KEY_ERROR_CODE_0")]
        [InlineData("ABCDE_12345", "KEY_ERROR_CODE_1")]
        public void AMalformedKeyIsRejectedBeforeAnyRequest(string key, string code)
        {
            var (box, field, error) = BuyBoxScene();
            field.text = key;
            box.activateButton.Click();
            // Half a second gives any request time to reach the server log before Assert.Empty
            // runs.
            Player.RunFor(0.5f);
            Assert.StartsWith(LanguageProvider.currentLanguage.getText("INVALID_KEY") + LanguageProvider.currentLanguage.getText(code), error.text);
            Assert.Empty(ServerRequests());
            Assert.True(box.activateButton.interactable);
        }
    }
}

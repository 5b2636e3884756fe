/*
 * Builds the main menu's buttons with UI Toolkit and shows or hides them on request. Setup must
 * run before SetMenuState, since it creates the container that SetMenuState toggles, and it leaves
 * the menu hidden. New, Load and Join each write the game mode into the InterSceneDataHolder and
 * then load LoadingScene. Join also passes along the address typed into the text field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class MainMenu : MonoBehaviour
{
    VisualElement uiRoot;

    public StyleSheet styleSheet;

    bool menuOpen = false;

    VisualElement container;

    public void Setup() {
        var uiDocument = GetComponent<UIDocument>();
        uiRoot = uiDocument.rootVisualElement;
        uiRoot.styleSheets.Add(styleSheet);

        container = new VisualElement();
        uiRoot.Add(container);
        container.AddToClassList("menu");

        {
            var button = new Button () {
                name = "newGame",
            };

            button.text = "New Game";
            button.RegisterCallback<MouseUpEvent>((evt) => {
                FindFirstObjectByType<InterSceneDataHolder>().state = InterSceneDataHolder.GameState.Local;
                SceneManager.LoadScene("LoadingScene");
            });

            container.Add(button);
        }

        {
            var button = new Button() {
                name = "load",
            };

            button.text = "Load Game";
            button.RegisterCallback<MouseUpEvent>((evt) => {
                FindFirstObjectByType<InterSceneDataHolder>().state = InterSceneDataHolder.GameState.LocalLoad;
                SceneManager.LoadScene("LoadingScene");
            });

            container.Add(button);
        }

        // Prefilled with the last server address from settings. The field is added after the Join
        // button, so it sits below it.
        var ip = new TextField() {
            name = "ip",
            value = SystemHolder.instance.settings.lastServerAddress,
        };

        {
            var button = new Button() {
                name = "join",
            };

            button.text = "Join Game";
            button.RegisterCallback<MouseUpEvent>((evt) => {
                FindFirstObjectByType<InterSceneDataHolder>().state = InterSceneDataHolder.GameState.Join;
                // ip.value is read at click time, so edits made after Setup are used.
                FindFirstObjectByType<InterSceneDataHolder>().serverAddress = ip.value;
                SceneManager.LoadScene("LoadingScene");
            });

            container.Add(button);
        }

        container.Add(ip);

        {
            var button = new Button();
            button.text = "Quit";
            button.RegisterCallback<MouseUpEvent>((evt) => {
                Application.Quit();
            });

            container.Add(button);
        }

        container.style.display = DisplayStyle.None;
    }

    public void doUpdate() {
    }

    public void SetMenuState(bool state) {
        menuOpen = state;
        container.style.display = menuOpen ? DisplayStyle.Flex : DisplayStyle.None;

        // The FirstPersonController receives the same state each time the menu is opened or
        // closed.
        FindFirstObjectByType<FirstPersonController>().SetMenuState(state);
    }
}

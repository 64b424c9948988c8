/*
 * Drives the game from text commands inside a stepped engine loop. The constructor resets the
 * loop, seeds Random with 1 so runs repeat, sets the data path and language, builds GameData,
 * registers the Boot and Game builders and loads Boot. The Game builder fills in Container,
 * CanvasRoot and BlockingPanels on this host. Execute turns each command into pointer changes and
 * timed waits, and Show reads those three fields back to describe the screen. The pointer field is
 * the finger's position, shared by every touch command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Voodoo.Chinese.Internal.Ads;

namespace Example
{
    /// <summary>
    /// Does Unity's part and no more: registers the game's scenes, runs its start-up methods, loads Boot and
    /// steps the player loop, turning typed commands into touches, clicks and waits.
    /// </summary>
    public class GameHost
    {
        public readonly GameData Data;
        public BatteryContainer Container;
        public Transform CanvasRoot;
        public GameObject[] BlockingPanels = new GameObject[0];
        /// <summary>
        /// Starts at the screen's centre. Tap moves it; hold, drag and release act wherever it last
        /// was.
        /// </summary>
        private Vector2 pointer = new Vector2(Screen.width / 2f, Screen.height / 2f);

        public GameHost(string dataPath, SystemLanguage language)
        {
            // Resetting the loop and fixing the seed first means every host starts from the same
            // state and the same random sequence.
            EngineLoop.Reset();
            UnityEngine.Random.InitState(1);
            // The path and language are set before GameData and the scenes exist, so anything that
            // reads them while being built sees these values.
            Application.persistentDataPath = dataPath;
            Application.systemLanguage = language;
            Data = new GameData();
            SceneManager.Register("Boot", BootScene.Build);
            // The Game builder is a lambda over this host, so it runs only when Game loads, after
            // Data is set.
            SceneManager.Register("Game", () => GameScene.Build(this));
            LevelScenes.Register(Data);
            // Start-up methods run after the scenes are registered and before Boot loads. One Step
            // then lets Boot's objects start.
            EngineLoop.RunInitializeOnLoadMethods(typeof(GameManager).Assembly);
            SceneManager.LoadScene("Boot");
            EngineLoop.Step();
        }

        public void Wait(float seconds) => EngineLoop.Run(seconds);

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Execute(string line)
        {
            // Splitting drops repeated spaces, so "tap  10   20" gives three words. A blank line
            // returns an empty string.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }

            // Parses the word at that index as an invariant-culture float, or returns the fallback
            // when there are too few words. A word that is not a number makes float.Parse throw
            // FormatException.
            float Number(int index, float fallback) =>
                words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;

            switch (words[0])
            {
                // A tap presses, waits 0.05 s, then releases, and the release waits 0.05 s more,
                // so one tap takes 0.1 s of game time.
                case "tap":
                    Press(new Vector2(Number(1, Screen.width / 2f), Number(2, Screen.height / 2f)));
                    Wait(0.05f);
                    Release();
                    return "";
                // Hold leaves the finger down, so a following drag moves a held finger until
                // release.
                case "hold":
                    Press(pointer);
                    Wait(0.05f);
                    return "";
                case "drag":
                    Drag(Number(1, 0));
                    return "";
                case "release":
                    Release();
                    return "";
                case "click":
                    // The remaining words are joined with single spaces, so button names
                    // containing spaces still match.
                    return Click(string.Join(" ", words.Skip(1)));
                case "wait":
                    Wait(Number(1, 1));
                    return "";
                case "show":
                    return Show();
                case "pause":
                case "resume":
                    // pause sends true and resume sends false to every OnApplicationPause
                    // receiver.
                    EngineLoop.BroadcastAll("OnApplicationPause", words[0] == "pause");
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return $"unknown command: {words[0]} (tap [x y], hold, drag <dx>, release, click <name>, wait <s>, show, pause, resume, quit)\n";
            }
        }

        /// <summary>A finger goes down; it is over the UI while a full-screen panel is showing.</summary>
        private void Press(Vector2 position)
        {
            pointer = position;
            // The touch counts as over the UI when any blocking panel still exists and is active
            // in the hierarchy. With none showing, the touch goes to the game.
            Input.SetPointer(pointer, true, BlockingPanels.Any(panel => panel && panel.activeInHierarchy));
        }

        private void Release()
        {
            Input.SetPointer(pointer, false);
            Wait(0.05f);
        }

        /// <summary>Moves the held finger sideways by dx pixels over a fifth of a second.</summary>
        private void Drag(float dx)
        {
            // Each of the 12 frames moves the pointer by dx / 12 and then steps, so "drag 120"
            // moves 10 pixels a frame. The button and over-UI state are kept as they were.
            const int frames = 12;
            for (int i = 0; i < frames; i++)
            {
                pointer.x += dx / frames;
                Input.SetPointer(pointer, Input.GetMouseButton(0), Input.overGui);
                EngineLoop.Step();
            }
        }

        /// <summary>A finger on a UI button, where the screen-space canvas puts it: pointer down, then the click on release.</summary>
        public string Click(string name)
        {
            // GameObject.Find returns only active objects, so a hidden button is reported as
            // missing.
            var target = GameObject.Find(name);
            if (target == null || target.GetComponent<IPointerClickHandler>() == null)
            {
                return $"no active button named {name}\n";
            }

            Vector2 at = target.transform.position;
            // Both touches are marked as over the UI and one frame passes between down and click.
            // The pointer field is left unchanged.
            Input.SetPointer(at, true, true);
            ExecuteEvents.PointerDown(target);
            EngineLoop.Step();
            Input.SetPointer(at, false);
            ExecuteEvents.PointerClick(target);
            Wait(0.05f);
            return "";
        }

        /// <summary>What the screen shows: the level, coins, keys, batteries, banner, and each panel's texts and buttons.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            // The level index is shown plus one, so index 0 prints Level 1. Keys and batteries
            // print 0 when there is no handler or container.
            text.AppendLine($"Level {Data.Levels.VirtualLevelIndexForUI + 1} | coins {Data.Currency.CurrentCurrency} | " +
                            $"keys {(KeyDataHandler.Instance ? KeyDataHandler.Instance.KeyCount : 0)} | " +
                            $"batteries {(Container ? Container.GetBatteryCount() : 0)} | banner {(AdsManager.BannerShown ? "shown" : "hidden")}");
            // Before Game is built there is no canvas, so only the status line is returned.
            if (!CanvasRoot)
            {
                return text.ToString();
            }

            // Each active direct child of the canvas becomes one line, with its nested texts and
            // buttons listed on it.
            foreach (Transform panel in Enumerable.Range(0, CanvasRoot.childCount).Select(CanvasRoot.GetChild).Where(p => p.gameObject.activeInHierarchy))
            {
                var texts = panel.GetComponentsInChildren<TMP_Text>().Where(t => t.gameObject.activeInHierarchy && t.text != "")
                    .Select(t => $"{t.name}: {t.text}");
                var buttons = panel.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy && b.interactable)
                    .Select(b => $"[{b.name}]");
                var shown = texts.Concat(buttons).ToList();
                // A list longer than 12 keeps its first and last six entries around "...". For
                // example, 20 entries print 1 to 6, then "...", then 15 to 20.
                if (shown.Count > 12)
                {
                    shown = shown.Take(6).Append("...").Concat(shown.Skip(shown.Count - 6)).ToList();
                }

                if (shown.Count > 0)
                {
                    text.AppendLine($"{panel.name}: {string.Join("  ", shown)}");
                }
            }

            return text.ToString();
        }
    }
}

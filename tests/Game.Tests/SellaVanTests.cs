/*
 * Plays the SellaVan template's scenes through Host: the Onet board, Result, MainMenu, the pause
 * menu, the popup, the more-games icons and the speed-hack hook. The board tests reach
 * OnetManager's private board grid and pair check through reflection, and ClearingOrder uses them
 * to find a sequence of pairs that empties the board, which the tests then click. Load runs one
 * frame after loading a scene so that its components have started. Cards lists only cards whose
 * buttons are still interactable, which is how removed cards are told apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SellaVan;
using SellaVan.UI;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The SellaVan template through its MainMenu, Onet and Result scenes (issue 3).</summary>
    public class SellaVanTests : EngineTest
    {
        /// <summary>
        /// Reflection handles for OnetManager's private _boardData grid and for IsPairValid(x1, y1,
        /// x2, y2, out path). The last parameter is by-ref, so it must be looked up with
        /// MakeByRefType to match the signature.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        static readonly FieldInfo BoardData = typeof(OnetManager).GetField("_boardData", Private);
        static readonly MethodInfo IsPairValid = typeof(OnetManager).GetMethod("IsPairValid", Private, null,
            new[] { typeof(int), typeof(int), typeof(int), typeof(int), typeof(Vector2[]).MakeByRefType() }, null);

        OnetManager _onet;
        /// <summary>
        /// Cached per test instance. Unity's overloaded null check makes a destroyed manager
        /// compare equal to null, so after a scene reload this property finds the new manager.
        /// </summary>
        OnetManager Onet { get { return _onet != null ? _onet : (_onet = Object.FindObjectOfType<OnetManager>()); } }
        /// <summary>
        /// A removed card keeps its object but loses interactability, so the interactable buttons
        /// are exactly the cards still in play.
        /// </summary>
        static bool Shown(Card card) { return card.GetComponent<Button>().interactable; }
        static Card[] Cards { get { return Host.Find("Canvas/Board").GetComponentsInChildren<Card>().Where(Shown).ToArray(); } }

        /// <summary>
        /// One frame after loading lets the scene's Start methods run, so the board is laid out
        /// before a test reads it.
        /// </summary>
        static void Load(string scene)
        {
            Host.LoadScene(scene);
            Host.Frame();
        }

        /// <summary>
        /// The game receives a pair as two clicks in turn: the first card becomes the selection,
        /// and the second is checked against it.
        /// </summary>
        static void Click(Card a, Card b)
        {
            Host.Click(a.gameObject);
            Host.Click(b.gameObject);
        }

        /// <summary>The game's own rule: same type, joined through empty cells with at most two turns.</summary>
        bool Joinable(Card a, Card b)
        {
            // The out path argument is passed as null inside the args array, and only the returned
            // bool is used.
            return a != b && a.Type == b.Type && (bool)IsPairValid.Invoke(Onet, new object[] { a.XCoordinate, a.YCoordinate, b.XCoordinate, b.YCoordinate, null });
        }

        /// <summary>
        /// An order of the board's own pairs that leaves every cell (border included) empty, found by
        /// removing random joinable pairs from a copy of the board, with restarts; null if none.
        /// </summary>
        List<Card[]> ClearingOrder()
        {
            // IsPairValid reads _boardData, so each attempt swaps in a copy and zeroes removed
            // cards there. Later checks then see those cells as empty while the scene's cards stay
            // untouched. The finally block restores the real grid whatever happens.
            var board = (int[,])BoardData.GetValue(Onet);
            // A fixed seed makes the shuffles, and so the order found, the same on every run.
            var random = new System.Random(1);
            try
            {
                for (int attempt = 0; attempt < 50; attempt++)
                {
                    var copy = (int[,])board.Clone();
                    BoardData.SetValue(Onet, copy);
                    var left = Cards.ToList();
                    var order = new List<Card[]>();
                    // Each step lists same-type pairs, including both orders and each card paired
                    // with itself, shuffles them and takes the first joinable one. Self pairs are
                    // rejected by Joinable's a != b check. The loop ends when no pair is joinable.
                    for (Card[] pair; (pair = (from a in left from b in left where a.Type == b.Type select new[] { a, b })
                        .OrderBy(p => random.Next()).FirstOrDefault(p => Joinable(p[0], p[1]))) != null;)
                    {
                        order.Add(pair);
                        foreach (var card in pair)
                        {
                            left.Remove(card);
                            // The grid has a one-cell border around the cards, so the card at (x,
                            // y) is stored at [x + 1, y + 1].
                            copy[card.XCoordinate + 1, card.YCoordinate + 1] = 0;
                        }
                    }
                    // Success needs every cell, border included, to be zero. Otherwise the attempt
                    // restarts from a fresh copy, up to 50 times.
                    if (copy.Cast<int>().All(cell => cell == 0)) return order;
                }
                return null;
            }
            finally { BoardData.SetValue(Onet, board); }
        }

        [Fact]
        public void OnetRemovesJoinedPairsDrawsThePathAndClearingTheBoardShowsTheReportedScore()
        {
            // Signing in first allows the end-of-game score report to be recorded.
            Social.localUser.Authenticate(null);
            Load("Onet");
            // A short run lets the board finish its layout before the order is computed.
            Host.Run(0.2f);
            var order = ClearingOrder();
            Click(order[0][0], order[0][1]);
            Host.Frame();
            // Removing a joinable pair hides both cards and adds 10 points. The first line of the
            // drawn path is active, has a positive size and is anchored at the first card.
            Assert.False(Shown(order[0][0]) || Shown(order[0][1]));
            Assert.Equal("10", Text("Canvas/Score"));
            var line = Onet.Lines[0];
            Assert.True(line.gameObject.activeSelf && line.sizeDelta.x > 0 && line.sizeDelta.y > 0);
            Assert.Equal(order[0][0].transform.position, line.parent.position);

            // With 40 pairs worth 10 points each, clearing the rest ends on the Result scene
            // showing 400, and that score is reported to the leaderboard.
            foreach (var pair in order.Skip(1)) Click(pair[0], pair[1]);
            Host.Run(0.2f);
            Assert.Equal("Result", Scene);
            Assert.Equal("400", Text("Canvas/Score"));
            Assert.Contains("[Social] ReportScore 400 to YOUR_LEADERBOARD_ID: recorded", Host.Log);
        }

        [Fact]
        public void ASecondCardOfAnotherTypeOrOutOfReachBecomesTheSelection()
        {
            Load("Onet");
            var cards = Cards;
            var first = cards[0];
            // A second card of another type replaces the first as the selection instead of forming
            // a pair.
            var other = cards.First(c => c.Type != first.Type);
            Click(first, other);
            Assert.False(first.Selected.activeSelf);
            Assert.True(other.Selected.activeSelf);

            // far has a same-type partner that it cannot reach, and its type differs from other's.
            // Clicking far replaces other as the selection, and clicking the unreachable partner
            // then moves the selection again. No card is removed and the score stays 0.
            var far = cards.First(c => c.Type != other.Type && cards.Any(d => d.Type == c.Type && d != c && !Joinable(c, d)));
            var farPair = cards.First(d => d.Type == far.Type && d != far && !Joinable(far, d));
            Click(far, farPair);
            Assert.True(farPair.Selected.activeSelf);
            Assert.False(far.Selected.activeSelf || other.Selected.activeSelf);
            Assert.Equal(80, Cards.Length);
            Assert.Equal("0", Text("Canvas/Score"));
        }

        [Fact]
        public void PlaceholdersUnderTheBoardAllGoBeforeItsCardsAreLaidOut()
        {
            Host.LoadScene("Onet");
            Transform board = Host.Find("Canvas/Board").transform;
            // Three extra children are added before the first frame. Afterwards the board holds
            // exactly its 80 cards, so the placeholders were removed before the layout.
            for (int i = 0; i < 3; i++) new GameObject("Placeholder").transform.SetParent(board);
            Host.Frame();
            Assert.Equal(80, board.childCount);
            Assert.Equal(80, Cards.Length);
        }

        [Fact]
        public void EveryGeneratedBoardCanBeClearedByItsOwnPairs()
        {
            // About one board in seven stops short of 40 pairs (the fixed seed gives some among these).
            for (int board = 0; board < 20; board++)
            {
                // Each load deals a new board of 80 cards, and ClearingOrder must find a clearing
                // order for every one of the 20 boards.
                Load("Onet");
                Assert.Equal(80, Cards.Length);
                Assert.NotNull(ClearingOrder());
            }
        }

        [Fact]
        public void ResultShowsTheScoreRetriesOnetWithANewBoardAndGoesToTheMainMenu()
        {
            // The score set before loading Result is what that scene shows. Retry reloads Onet,
            // resets the score to 0 and deals a fresh board of 80.
            GameData.Score = 120;
            Load("Result");
            Assert.Equal("120", Text("Canvas/Score"));
            Click("Canvas/Retry");
            Host.Frame();
            Assert.Equal("Onet", Scene);
            Assert.Equal(0L, (long)GameData.Score);
            Assert.Equal(80, Cards.Length);
            Load("Result");
            Click("Canvas/MainMenu");
            Assert.Equal("MainMenu", Scene);
        }

        [Fact]
        public void MainMenuPlaysSignsInAndOpensTheGooglePlayMenuAndPlatformUis()
        {
            // With skiplogin at 1, the first GooglePlay click signs in, sets autologin to 1 and
            // clears skiplogin without opening the menu. A second click while signed in opens the
            // menu.
            PlayerPrefs.SetInt("skiplogin", 1);
            Load("MainMenu");
            Click("Canvas/GooglePlay");
            Host.Frame();
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(1, PlayerPrefs.GetInt("autologin"));
            Assert.Equal(0, PlayerPrefs.GetInt("skiplogin"));
            Assert.False(Active("Canvas/GooglePlayMenu"));
            Click("Canvas/GooglePlay");
            Click("Canvas/GooglePlayMenu/Leaderboard");
            Click("Canvas/GooglePlayMenu/Achievement");
            // The Leaderboard and Achievement buttons open the platform's Social UIs, logged here
            // as having no scores and no achievements.
            Assert.Contains("[Social] leaderboards of Pemain: no scores", Host.Log);
            Assert.Contains("[Social] achievements of Pemain: none", Host.Log);
            Click("Canvas/Play");
            Assert.Equal("Game", Scene);
        }

        [Fact]
        public void PauseShowsItsMenuWhoseButtonsRetryOnetAndLeaveForTheMainMenu()
        {
            Load("Onet");
            Assert.False(Active("Canvas/PauseMenu"));
            Click("Canvas/Pause");
            Assert.True(Active("Canvas/PauseMenu"));
            // Retry reloads Onet: the held manager is destroyed and compares equal to null, while
            // the Onet property finds the new instance.
            var onet = Onet;
            Click("Canvas/PauseMenu/Retry");
            Assert.Equal("Onet", Scene);
            Assert.True(onet == null && Onet != null);
            Click("Canvas/Pause");
            Click("Canvas/PauseMenu/MainMenu");
            Assert.Equal("MainMenu", Scene);
        }

        [Fact]
        public void ASpeedHackCallsTheHandlerOnlyWhileOneIsSet()
        {
            Load("Onet");
            var game = Object.FindObjectOfType<GameManager>();
            // With the handler cleared, three seconds at 3x speed log nothing. Restoring the
            // handler makes the same conditions log the detection error.
            var handler = game.OnSpeedHackDetected;
            game.OnSpeedHackDetected = null;
            Host.SpeedHack = 3f;
            Host.Run(3f);
            Assert.DoesNotContain("Error: SPEED HACK DETECTED", Host.Log);
            game.OnSpeedHackDetected = handler;
            Host.Run(3f);
            Assert.Contains("Error: SPEED HACK DETECTED", Host.Log);
        }

        [Fact]
        public void MoreGamesListsTheServersGamesCachesEachIconAndAClickOpensItsMarketPage()
        {
            // Icons are cached as PNG files in DataPath, so the directory must exist first.
            Directory.CreateDirectory(DataPath);
            // The scene counts as ready when there are six ReturnFetcher log lines and every
            // icon's texture has loaded at width 4.
            Func<bool> ready = () => Host.Log.Count(l => l.StartsWith("ReturnFetcher")) == 6
                && Object.FindObjectsOfType<SellaVan.MoreGames.MoreGameIcon>().All(i => i.Icon.texture.width == 4);
            Load("MainMenu");
            Assert.True(RunUntil(ready));
            Assert.Equal(6, Host.Log.Count(l => l.StartsWith("Load texture from network")));
            Assert.Equal(6, Directory.GetFiles(DataPath, "*.png").Length);
            // Icon1 opens its game's market page as the only URL, and no NullReferenceException is
            // logged along the way.
            Click("Canvas/MoreGames/Icon1");
            Assert.Equal("market://details?id=com.example.angkotngebut", Host.OpenedUrls.Single());
            Assert.DoesNotContain(Host.Log, l => l.Contains("NullReferenceException"));

            // A second load, with the cache in place, reads all six textures from local files and
            // none from the network.
            Host.Log.Clear();
            Load("MainMenu");
            Assert.True(RunUntil(ready));
            Assert.Equal(6, Host.Log.Count(l => l.StartsWith("Load texture from local")));
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Load texture from network"));
        }

        [Fact]
        public void GeneralPopupShowsTitleAndContentAndItsButtonsRunTheirActions()
        {
            Load("MainMenu");
            // Exit opens the shared popup with its title, content and OK label. OK runs the quit
            // action and hides the popup.
            Click("Canvas/Exit");
            Assert.Equal("Keluar", Text("Canvas/Popup(Clone)/Title"));
            Assert.Equal("Yakin ingin keluar dari permainan?", Text("Canvas/Popup(Clone)/Content"));
            Assert.Equal("OK", Text("Canvas/Popup(Clone)/OK/Text"));
            Click("Canvas/Popup(Clone)/OK");
            Assert.True(Host.QuitRequested);
            Assert.False(Active("Canvas/Popup(Clone)"));

            bool declined = false;
            // A popup shown from code with a cancel action runs that action on Cancel. The canvas
            // still holds a single UIGeneralPopup, inactive ones included, so one instance serves
            // both uses.
            GeneralPopup.Instance.ShowPopup("Tanya", "Lanjut?", null, () => declined = true);
            Click("Canvas/Popup(Clone)/Cancel");
            Assert.True(declined);
            Assert.Single(Host.Find("Canvas").GetComponentsInChildren<UIGeneralPopup>(true));
        }

        [Fact]
        public void CloseButtonHidesItsTargetOrElseItself()
        {
            Load("Onet");
            Click("Canvas/Pause");
            // Resume hides PauseMenu, the target of its close button.
            Click("Canvas/PauseMenu/Resume");
            Assert.False(Active("Canvas/PauseMenu"));
            // A CloseButton added with no target hides its own object. The frame lets the
            // component start before the click.
            var own = Ui.Button("Own", Host.Find("Canvas"), "x").gameObject.AddComponent<CloseButton>();
            Host.Frame();
            Click("Canvas/Own");
            Assert.False(own.gameObject.activeSelf);
        }
    }
}

/*
 * Drives the menu states inside the one running game: each test resets the state stack with Show,
 * then acts either through real key presses and clicks sent by xdotool or by calling a state's own
 * methods on the game thread through Run, and checks which state is left on top. Since all tests
 * share one game, each one starts by clearing the stack instead of relying on what an earlier test
 * left behind.
 */
using Microsoft.Xna.Framework;
using XNAGame;
using XNAGame.Gameplay;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Every test instance gets the same host, because GameHost.Instance is created once per
        /// process.
        /// </summary>
        readonly GameHost Host = GameHost.Instance;

        [Fact]
        public void SplashGivesWayToTheMainMenu()
        {
            Host.Show(new SplashScreenState());
            // Lets the splash run two frames before the key goes down.
            Host.Frames(2);

            Host.Hold("space");

            Assert.IsType<MainMenuState>(Host.Top());
        }

        [Fact]
        public void MainMenuButtonsPushTheirScreensAndBackPopsThem()
        {
            MainMenuState menu = Host.Show(new MainMenuState());

            // Screen-space points, with (0, 0) the window centre and Y up: just above centre for
            // the how-to-play button, then near the lower right, where the test expects that
            // screen's back button.
            Host.Click(new Vector2(0.0f, 0.05f));
            Assert.IsType<HowToPlayState>(Host.Top());
            Host.Click(new Vector2(0.35f, -0.47f));
            Assert.Same(menu, Host.Top());

            // The remaining buttons are exercised by calling their methods directly, with no
            // pointer placement.
            Host.Run(menu.PushOptionsState);
            Assert.IsType<OptionsState>(Host.Top());
            Host.Run(((OptionsState)Host.Top()).GoBack);
            Host.Run(menu.PushCreditsState);
            Assert.IsType<CreditsState>(Host.Top());
            Host.Run(((CreditsState)Host.Top()).GoBack);
            Host.Run(menu.TryToQuit);
            Assert.IsType<ConfirmationState>(Host.Top());
            Host.Run(((ConfirmationState)Host.Top()).GoBack);
            Assert.Same(menu, Host.Top());
        }

        [Fact]
        public void OptionsSetTheAimingStyle()
        {
            OptionsState options = Host.Show(new OptionsState());

            Host.Run(options.UseKeyboardControls);
            Assert.Equal(SpellCircle.AimingStyle.Keyboard, Host.Game.CurrentAimingStyle);
            Host.Run(options.UseMouseControls);
            Assert.Equal(SpellCircle.AimingStyle.Mouse, Host.Game.CurrentAimingStyle);
        }

        [Fact]
        public void ConfirmationYesRunsItsActionAndNoDoesNot()
        {
            MainMenuState menu = Host.Show(new MainMenuState());
            int confirmed = 0;
            ConfirmationState confirmation = new ConfirmationState();
            // The action runs on the game thread, but Run waits for that work to finish, so
            // reading confirmed afterwards sees the change.
            confirmation.SetConfirmationAction(() => confirmed++);
            Host.Run(() => Host.Game.GameStateManager.PushNewState(confirmation));

            Host.Run(confirmation.GoBack);
            Assert.Equal(0, confirmed);
            Assert.Same(menu, Host.Top());

            // The same instance is pushed again, so its action must survive a GoBack.
            Host.Run(() => Host.Game.GameStateManager.PushNewState(confirmation));
            Host.Run(confirmation.CallOnConfirm);
            Assert.Equal(1, confirmed);
            Assert.Same(menu, Host.Top());
        }

        [Fact]
        public void EscapePausesAndResumesAndPauseMainMenuReturnsToTheMenu()
        {
            MainMenuState menu = Host.Show(new MainMenuState());
            Host.Run(menu.StartMainState);
            MainGameState game = (MainGameState)Host.Top();

            // Escape toggles: the first hold pauses, and the second resumes the same game state.
            Host.Hold("Escape");
            Assert.IsType<PauseState>(Host.Top());
            Host.Hold("Escape");
            Assert.Same(game, Host.Top());

            Host.Hold("Escape");
            PauseState pause = (PauseState)Host.Top();
            Host.Run(pause.TryMainMenu);
            Host.Run(((ConfirmationState)Host.Top()).CallOnConfirm);
            Assert.IsType<MainMenuState>(Host.Top());
            // Confirming leaves only the main menu on the stack, with the game and pause states
            // gone.
            Assert.Single(Host.Game.GameStateManager.GameStates);
        }
    }
}

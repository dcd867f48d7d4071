/*
 * Drives the input, controls and camera stages through scripted frames with a virtual gamepad and
 * SDL key events, and checks what each stage reports frame by frame. Each test adds an InputsStage
 * first, then passes RunScript one action per frame. Each action runs after the stages added
 * before the script in that frame's update, so a change an action makes is read only in the next
 * frame. The virtual pad is created in the first action and disposed of in the last one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObneVio.Graphics2D;
using ObneVio.Inputs;
using ObneVio.Stages;
using ObneVio.UserInterface;
using Xunit;

namespace ObneVio.Tests
{
    public class InputTests
    {
        [Fact]
        public void InputsStage_sees_a_button_and_a_key_pressed_on_the_first_frame_only_and_down_while_held()
        {
            using (TestApplication application = new TestApplication())
            {
                InputsStage inputs = new InputsStage(application, true);
                application.StagesManager.AddStage(inputs);
                Gamepad pad = inputs.InputsManager.Gamepad_1;
                ObneVio.Inputs.Keyboard keyboard = inputs.InputsManager.Keyboard;
                VirtualGamepad virtualPad = null;

                // The first frame only creates the pad; InputsStage sees it as connected when it
                // polls on the second frame.
                application.RunScript(
                    () => virtualPad = new VirtualGamepad(),
                    () =>
                    {
                        Assert.True(pad.IsConnected);
                        Assert.Contains("Gamepad 1 Connected", inputs.Info());
                        // Pressing X and space here is too late for this frame's poll, so the
                        // presses show on the next frame. The space character goes in as the
                        // keycode, and the test checks it as Keys.Space.
                        virtualPad.SetButton(Buttons.X, true);
                        VirtualKeyboard.Key(' ', true);
                    },
                    () =>
                    {
                        // On the first frame of the press, both WasPressed and Down are true. A
                        // stays up, which shows that only the held button is reported.
                        Assert.True(pad.If_X_ButtonWasPressed());
                        Assert.True(pad.If_X_ButtonDown());
                        Assert.False(pad.If_A_ButtonDown());
                        Assert.True(keyboard.IfKeyWasPressed(Keys.Space));
                    },
                    () =>
                    {
                        // One frame later the button and key are still held. Down stays true but
                        // WasPressed turns false, so WasPressed marks only the frame on which the
                        // change first appears.
                        Assert.False(pad.If_X_ButtonWasPressed());
                        Assert.True(pad.If_X_ButtonDown());
                        Assert.False(keyboard.IfKeyWasPressed(Keys.Space));
                        Assert.True(keyboard.IfKeyDown(Keys.Space));
                        // The releases are read on the next frame, where every Down check turns
                        // false.
                        virtualPad.SetButton(Buttons.X, false);
                        VirtualKeyboard.Key(' ', false);
                    },
                    () =>
                    {
                        Assert.False(pad.If_X_ButtonDown());
                        Assert.False(keyboard.IfKeyDown(Keys.Space));
                        // Disposed only after the last reading of the pad.
                        virtualPad.Dispose();
                    });
            }
        }
    
        [Fact]
        public void Buttons_follow_the_pad_when_the_delay_comes_round_and_report_press_and_release()
        {
            using (TestApplication application = new TestApplication())
            {
                application.StagesManager.AddStage(new InputsStage(application, true));
                ImagesStage images = new ImagesStage(application, true, "ImagesStage", TestApplication.ContentRoot);
                application.StagesManager.AddStage(images);
                ControlsStage controls = new ControlsStage(application, false, "ControlsStage", "InputsStage");
                application.StagesManager.AddStage(controls);
                ControlsManager manager = controls.ControlsManager;

                // The buttons sit 40 pixels apart on the same column. The moves below check that
                // down and right lead from first to second, and that up and left lead back.
                Button first = new Button(manager, "First", true, new Rectangle(0, 0, 32, 32));
                Button second = new Button(manager, "Second", true, new Rectangle(0, 40, 32, 32));
                first.Next = second; first.Right = second;
                second.Prev = first; second.Left = first;
                // First starts selected, so the first move, which is down, starts from it.
                first.Status = ControlStatus.Selected;
                // A second control with a name the manager already holds is refused with this
                // exact message, even with an empty rectangle.
                SystemException repeated = Assert.Throws<SystemException>(() => new Button(manager, "First", true, Rectangle.Empty));
                Assert.Equal("This control First is already loaded.", repeated.Message);

                VirtualGamepad pad = null;
                ControlStatus released = ControlStatus.None;
                // Keeps the status passed on release so the last frame can check it after A is let
                // go.
                first.OnButtonReleased = _status => released = _status;

                // each move: what the pad does, then the button that must be selected after it
                var moves = new List<Tuple<Action, Button>>
                {
                    Tuple.Create<Action, Button>(() => pad.SetButton(Buttons.DPadDown, true), second),
                    Tuple.Create<Action, Button>(() => pad.SetButton(Buttons.DPadUp, true), first),
                    Tuple.Create<Action, Button>(() => pad.SetButton(Buttons.DPadRight, true), second),
                    Tuple.Create<Action, Button>(() => pad.SetButton(Buttons.DPadLeft, true), first),
                    Tuple.Create<Action, Button>(() => pad.SetThumbSticks(new Vector2(0, -1), Vector2.Zero), second),
                    Tuple.Create<Action, Button>(() => pad.SetThumbSticks(new Vector2(0, 1), Vector2.Zero), first),
                    Tuple.Create<Action, Button>(() => pad.SetThumbSticks(new Vector2(1, 0), Vector2.Zero), second),
                    Tuple.Create<Action, Button>(() => pad.SetThumbSticks(new Vector2(-1, 0), Vector2.Zero), first),
                };

                // Frame 1 creates the pad and frame 2 applies the first move. Each loop frame then
                // checks the move set in the frame before it and sets the next one. That makes 2 +
                // 8 + 2 = 12 frames in all.
                List<Action> frames = new List<Action> { () => pad = new VirtualGamepad(), () => moves[0].Item1() };
                for (int i = 0; i < moves.Count; i++)
                {
                    // Copies the loop index, since a for loop shares one variable and every lambda
                    // would otherwise see its final value of 8.
                    int move = i;
                    frames.Add(() =>
                    {
                        // The moves alternate between the two buttons, so even moves start from
                        // first and odd moves start from second.
                        Button from = move % 2 == 0 ? first : second;
                        // The test steps the controls by hand. After 0.1 seconds of updates the
                        // selection has not moved, and after 0.2 seconds it has, so the move fires
                        // only once enough time has passed.
                        controls.Update(0.1f);
                        Assert.Equal(ControlStatus.Selected, from.Status);
                        controls.Update(0.1f);
                        Assert.Equal(ControlStatus.None, from.Status);
                        Assert.Equal(ControlStatus.Selected, moves[move].Item2.Status);

                        // Lets go of every direction and centres the sticks so each move starts
                        // from rest. After the last move, which ends on first, A is pressed
                        // instead.
                        foreach (Buttons button in new[] { Buttons.DPadDown, Buttons.DPadUp, Buttons.DPadRight, Buttons.DPadLeft }) pad.SetButton(button, false);
                        pad.SetThumbSticks(Vector2.Zero, Vector2.Zero);
                        if (move + 1 < moves.Count) moves[move + 1].Item1();
                        else pad.SetButton(Buttons.A, true);
                    });
                }
                frames.Add(() =>
                {
                    // With On false, an update with A held leaves first Selected. Once On is true,
                    // the same update makes it Pressed.
                    first.On = false;
                    controls.Update(0.05f);
                    Assert.Equal(ControlStatus.Selected, first.Status);
                    first.On = true;
                    controls.Update(0.05f);
                    Assert.Equal(ControlStatus.Pressed, first.Status);
                    pad.SetButton(Buttons.A, false);
                });
                frames.Add(() =>
                {
                    // One frame after A is let go, the button goes back to Selected and
                    // OnButtonReleased receives Selected.
                    controls.Update(0.05f);
                    Assert.Equal(ControlStatus.Selected, first.Status);
                    Assert.Equal(ControlStatus.Selected, released);
                    pad.Dispose();

                    first.Button_Released = new Image(images.ImagesManager, "Released", "White");
                    first.Button_Pressed = new Image(images.ImagesManager, "Pressed", "White");
                    first.Button_Selected = new Image(images.ImagesManager, "Selected", "White");
                    // Setting Position after the images are assigned moves the selected image to
                    // the same point.
                    first.Position = new Vector2(100, 60);
                    Assert.Equal(new Vector2(100, 60), first.Button_Selected.Position);
                });
                application.RunScript(frames.ToArray());
            }
        }

        [Fact]
        public void GamepadLayoutCamera_keeps_its_start_with_the_sticks_at_rest_then_moves_and_turns_from_there()
        {
            using (TestApplication application = new TestApplication())
            {
                application.StagesManager.AddStage(new InputsStage(application, true));
                Vector3 start = new Vector3(3, 2, 9);
                GamepadLayoutCamera layout = new GamepadLayoutCamera(application, true, "LayoutCamera", start, new Vector3(0, 1, 0));
                application.StagesManager.AddStage(layout);
                // This is the unit vector from the start position towards the target at (0, 1, 0).
                Vector3 direction = Vector3.Normalize(new Vector3(0, 1, 0) - start);
                VirtualGamepad pad = null;

                application.RunScript(
                    () => pad = new VirtualGamepad(),
                    () =>
                    {
                        Assert.True(layout.Gamepad.IsConnected);
                        // With the sticks at rest, the camera keeps its start position and looks
                        // along direction.
                        Assert.Equal(start, layout.Camera.CameraPosition);
                        Assert.True(Vector3.Distance(direction, layout.Camera.CameraTarget - layout.Camera.CameraPosition) < 0.0001f);
                        // Left stick full forward and right trigger full, held for exactly one
                        // frame.
                        pad.SetThumbSticks(new Vector2(0, 1), Vector2.Zero);
                        pad.SetTriggers(0, 1);
                    },
                    () =>
                    {
                        // That single frame moved the camera 0.5 along direction and 0.5 up, and
                        // the expected position is kept in start for the next check.
                        start += direction * 0.5f + new Vector3(0, 0.5f, 0);
                        Assert.True(Vector3.Distance(start, layout.Camera.CameraPosition) < 0.0001f);
                        // Right stick full right turns the view, and releasing the triggers stops
                        // the rise.
                        pad.SetThumbSticks(Vector2.Zero, new Vector2(1, 0));
                        pad.SetTriggers(0, 0);
                    },
                    () =>
                    {
                        // One frame of full right stick turns the view by -1.5 degrees about the Y
                        // axis, and the position stays where it was.
                        Vector3 expected = Vector3.Transform(direction, Matrix.CreateRotationY(MathHelper.ToRadians(-1.5f)));
                        Assert.True(Vector3.Distance(start, layout.Camera.CameraPosition) < 0.0001f);
                        Assert.True(Vector3.Distance(expected, layout.Camera.CameraTarget - layout.Camera.CameraPosition) < 0.0001f);
                        Assert.Contains(layout.Info(), line => line.StartsWith("Rotation:"));
                        pad.Dispose();
                    });
            }
        }
    }
}

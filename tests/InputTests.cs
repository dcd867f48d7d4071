using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObneVio.Inputs;
using ObneVio.Stages;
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

                application.RunScript(
                    () => virtualPad = new VirtualGamepad(),
                    () =>
                    {
                        Assert.True(pad.IsConnected);
                        Assert.Contains("Gamepad 1 Connected", inputs.Info());
                        virtualPad.SetButton(Buttons.X, true);
                        VirtualKeyboard.Key(' ', true);
                    },
                    () =>
                    {
                        Assert.True(pad.If_X_ButtonWasPressed());
                        Assert.True(pad.If_X_ButtonDown());
                        Assert.False(pad.If_A_ButtonDown());
                        Assert.True(keyboard.IfKeyWasPressed(Keys.Space));
                    },
                    () =>
                    {
                        Assert.False(pad.If_X_ButtonWasPressed());
                        Assert.True(pad.If_X_ButtonDown());
                        Assert.False(keyboard.IfKeyWasPressed(Keys.Space));
                        Assert.True(keyboard.IfKeyDown(Keys.Space));
                        virtualPad.SetButton(Buttons.X, false);
                        VirtualKeyboard.Key(' ', false);
                    },
                    () =>
                    {
                        Assert.False(pad.If_X_ButtonDown());
                        Assert.False(keyboard.IfKeyDown(Keys.Space));
                        virtualPad.Dispose();
                    });
            }
        }
    }
}

// Stand-in for physical Xbox 360 controllers: when the environment variable TETRAMAYHEM_PADS
// names an input script, one SDL virtual game controller per player the script names is attached
// (players One up to the highest one named, in order), so MonoGame reports them as connected pads,
// and each Update frame applies the script lines whose frame has come.
//
// Script: one change a line, "<frame> <player> <control> <value>", e.g. "120 One A 1".
// Frames count the game's Update calls (the first is frame 1). Blank lines and lines starting with '#' are skipped.
// Buttons: A B X Y Back Start LeftShoulder RightShoulder LeftStick RightStick DPadUp DPadDown DPadLeft DPadRight (1 down, 0 up).
// Axes: LeftX LeftY RightX RightY (-1..1, up positive), LeftTrigger RightTrigger (0..1).
// Connected 0 unplugs the player's controller, Connected 1 plugs a new one in (it takes the first free pad, as a real one does).
// Without the variable nothing is attached and real controllers work as before.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    /// <summary>
    /// Drives SDL virtual game controllers from an input script.
    /// </summary>
    public class VirtualGamePads : GameComponent
    {
        #region SDL

        // The SDL library MonoGame has loaded (the same name finds the same library).
        private const string SdlLibrary = "libSDL2-2.0.so.0";

        [StructLayout(LayoutKind.Sequential)]
        private struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(SdlLibrary)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SdlLibrary)]
        private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport(SdlLibrary)]
        private static extern int SDL_NumJoysticks();
        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SdlLibrary)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SdlLibrary)]
        private static extern void SDL_JoystickUpdate();
        [DllImport(SdlLibrary)]
        private static extern IntPtr SDL_GetError();

        // SDL's game controller button and axis order.
        private static readonly string[] sdlButtons = { "A", "B", "X", "Y", "Back", "Guide", "Start", "LeftStick", "RightStick",
            "LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
        private static readonly string[] sdlAxes = { "LeftX", "LeftY", "RightX", "RightY", "LeftTrigger", "RightTrigger" };

        #endregion

        private class Change
        {
            public int frame;
            public int player;
            public string control;
            public float value;
        }

        private static VirtualGamePads attached;
        private List<Change> script;
        private IntPtr[] pads;
        private int next;
        private int frame;

        /// <summary>
        /// Attaches the virtual controllers the script named by TETRAMAYHEM_PADS asks for,
        /// and adds the component that plays the script. Does nothing without the variable.
        /// </summary>
        public static void Attach(Game game)
        {
            string path = Environment.GetEnvironmentVariable("TETRAMAYHEM_PADS");
            if (!string.IsNullOrEmpty(path))
                game.Components.Add(attached = new VirtualGamePads(game, path));
        }

        private VirtualGamePads(Game game, string path)
            : base(game)
        {
            // Changes land after the game's own updates, between frames, as a real pad's do.
            UpdateOrder = int.MaxValue;
            script = new List<Change>();
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                    continue;
                string[] parts = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 4 || (Array.IndexOf(sdlButtons, parts[2]) < 0 && Array.IndexOf(sdlAxes, parts[2]) < 0 && parts[2] != "Connected"))
                    throw new FormatException("Bad line in " + path + ": " + line);
                Change change = new Change();
                change.frame = int.Parse(parts[0], CultureInfo.InvariantCulture);
                change.player = (int)Enum.Parse(typeof(PlayerIndex), parts[1]);
                change.control = parts[2];
                change.value = float.Parse(parts[3], CultureInfo.InvariantCulture);
                script.Add(change);
            }
            script = script.OrderBy(c => c.frame).ToList();

            pads = new IntPtr[script.Count == 0 ? 0 : script.Max(c => c.player) + 1];
            for (int i = 0; i < pads.Length; i++)
                pads[i] = Plug();
        }

        /// <summary>
        /// Attaches and opens one more virtual game controller.
        /// </summary>
        private static IntPtr Plug()
        {
            VirtualJoystickDesc desc = new VirtualJoystickDesc();
            desc.version = 1;
            desc.type = 1; // SDL_JOYSTICK_TYPE_GAMECONTROLLER
            desc.naxes = 6;
            desc.nbuttons = 15;
            int device = SDL_JoystickAttachVirtualEx(ref desc);
            IntPtr pad = device >= 0 ? SDL_JoystickOpen(device) : IntPtr.Zero;
            if (pad == IntPtr.Zero)
                throw new InvalidOperationException("Virtual controller: " + Marshal.PtrToStringUTF8(SDL_GetError()));
            return pad;
        }

        /// <summary>
        /// Detaches and closes a virtual game controller.
        /// </summary>
        private static void Unplug(IntPtr pad)
        {
            int id = SDL_JoystickInstanceID(pad);
            for (int device = SDL_NumJoysticks() - 1; device >= 0; device--)
                if (SDL_JoystickGetDeviceInstanceID(device) == id)
                    SDL_JoystickDetachVirtual(device);
            SDL_JoystickClose(pad);
        }

        /// <summary>
        /// Applies the changes whose frame has come.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            frame++;
            if (next < script.Count && script[next].frame <= frame)
            {
                for (; next < script.Count && script[next].frame <= frame; next++)
                    Apply(script[next].player, script[next].control, script[next].value);
                // SDL_JoystickUpdate runs only on frames with a due change, so a frame with none
                // leaves SDL's joystick state as the last change set it.
                SDL_JoystickUpdate();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Changes one control of an attached controller now, as a script line would.
        /// </summary>
        public static void Set(PlayerIndex player, string control, float value)
        {
            attached.Apply((int)player, control, value);
            SDL_JoystickUpdate();
        }

        private void Apply(int player, string control, float value)
        {
            IntPtr pad = pads[player];
            if (control == "Connected")
            {
                if (value == 0 && pad != IntPtr.Zero)
                {
                    Unplug(pad);
                    pads[player] = IntPtr.Zero;
                }
                else if (value != 0 && pad == IntPtr.Zero)
                    pads[player] = Plug();
                return;
            }
            int axis = Array.IndexOf(sdlAxes, control);
            if (axis < 0)
                SDL_JoystickSetVirtualButton(pad, Array.IndexOf(sdlButtons, control), (byte)(value != 0 ? 1 : 0));
            else if (axis >= 4)
                // Triggers rest at the bottom of SDL's full axis range.
                SDL_JoystickSetVirtualAxis(pad, axis, (short)Math.Round(-32768 + MathHelper.Clamp(value, 0, 1) * 65535));
            else
            {
                // SDL's Y axes point down.
                value = MathHelper.Clamp(axis % 2 == 1 ? -value : value, -1, 1);
                SDL_JoystickSetVirtualAxis(pad, axis, (short)Math.Round(value < 0 ? value * 32768 : value * 32767));
            }
        }
    }
}

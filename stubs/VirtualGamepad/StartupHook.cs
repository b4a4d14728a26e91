// Stand-in for a gamepad. The game moves the player with the left thumbstick, turns the view with
// the right one and spits with the triggers (GameplayScreen.HandleInput), and this machine has no
// pad. Loaded as a .NET startup hook (DOTNET_STARTUP_HOOKS=<full path of VirtualGamepad.dll>), it
// attaches an SDL virtual game controller to the SDL library MonoGame has loaded and sets it from
// keys held in the game's window:
//   W A S D  left stick     I J K L  right stick     Space  right trigger
// Menus already answer to the keyboard (Enter, Escape, arrows), so no buttons are driven.

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Startup hook that plugs in a virtual gamepad (player one) driven by the keyboard.
/// </summary>
internal static unsafe class StartupHook
{
    #region Fields

    private const uint SdlInitGameController = 0x2000;
    private const int SdlJoystickTypeGameController = 1;
    private const uint SdlKeyDown = 0x300;
    private const uint SdlKeyUp = 0x301;

    // Axes and buttons in SDL's game controller order, which the virtual controller's mapping follows.
    private const int AxisCount = 6;
    private const int ButtonCount = 15;
    private const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LeftTrigger = 4, RightTrigger = 5;

    // SDL scancodes of the keys read.
    private const int KeyA = 4, KeyD = 7, KeyI = 12, KeyJ = 13, KeyK = 14, KeyL = 15, KeyS = 22, KeyW = 26, KeySpace = 44;

    private const short Full = 32767;
    private const short Diagonal = 23170; // Full / sqrt(2): a held diagonal stays on the stick's circle.
    private const short TriggerReleased = -32768; // A trigger's whole axis range maps to 0..1.

    private static delegate* unmanaged<uint, uint> _wasInit;
    private static delegate* unmanaged<int, int, int, int, int> _joystickAttachVirtual;
    private static delegate* unmanaged<int, IntPtr> _joystickOpen;
    private static delegate* unmanaged<IntPtr, int, short, int> _joystickSetVirtualAxis;
    private static delegate* unmanaged<int*, byte*> _getKeyboardState;
    private static delegate* unmanaged<delegate* unmanaged<IntPtr, IntPtr, int>, IntPtr, void> _addEventWatch;
    private static delegate* unmanaged<IntPtr> _getError;

    private static IntPtr _joystick;

    #endregion

    #region Startup

    /// <summary>
    /// Called by the runtime before Main: waits on a background thread for MonoGame to start SDL.
    /// </summary>
    public static void Initialize()
    {
        Thread thread = new Thread(Attach);
        thread.IsBackground = true;
        thread.Name = "VirtualGamepad";
        thread.Start();
    }

    /// <summary>
    /// Waits until MonoGame has loaded SDL and started its game controller subsystem, then attaches
    /// the virtual controller and has SDL report key events to <see cref="OnEvent"/>.
    /// </summary>
    private static void Attach()
    {
        IntPtr library = IntPtr.Zero;
        while (library == IntPtr.Zero)
        {
            library = FindSdl();
            if (library == IntPtr.Zero)
            {
                Thread.Sleep(50);
            }
        }

        _wasInit = (delegate* unmanaged<uint, uint>)NativeLibrary.GetExport(library, "SDL_WasInit");
        _joystickAttachVirtual = (delegate* unmanaged<int, int, int, int, int>)NativeLibrary.GetExport(library, "SDL_JoystickAttachVirtual");
        _joystickOpen = (delegate* unmanaged<int, IntPtr>)NativeLibrary.GetExport(library, "SDL_JoystickOpen");
        _joystickSetVirtualAxis = (delegate* unmanaged<IntPtr, int, short, int>)NativeLibrary.GetExport(library, "SDL_JoystickSetVirtualAxis");
        _getKeyboardState = (delegate* unmanaged<int*, byte*>)NativeLibrary.GetExport(library, "SDL_GetKeyboardState");
        _addEventWatch = (delegate* unmanaged<delegate* unmanaged<IntPtr, IntPtr, int>, IntPtr, void>)NativeLibrary.GetExport(library, "SDL_AddEventWatch");
        _getError = (delegate* unmanaged<IntPtr>)NativeLibrary.GetExport(library, "SDL_GetError");

        while (_wasInit(SdlInitGameController) == 0)
        {
            Thread.Sleep(50);
        }

        // SDL guards its joystick list with a lock, so attaching and opening may happen off the game thread.
        int deviceIndex = _joystickAttachVirtual(SdlJoystickTypeGameController, AxisCount, ButtonCount, 0);
        _joystick = deviceIndex < 0 ? IntPtr.Zero : _joystickOpen(deviceIndex);
        if (_joystick == IntPtr.Zero)
        {
            Console.Error.WriteLine("VirtualGamepad: " + Marshal.PtrToStringUTF8(_getError()));
            return;
        }

        _joystickSetVirtualAxis(_joystick, LeftTrigger, TriggerReleased);
        SetAxes();

        // From here on the axes change only inside SDL's event pump, on the game's own thread.
        _addEventWatch(&OnEvent, IntPtr.Zero);
    }

    /// <summary>
    /// The handle of the SDL library MonoGame has loaded (its internal Sdl.NativeLibrary), or zero
    /// while MonoGame is not loaded yet.
    /// </summary>
    private static IntPtr FindSdl()
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.GetName().Name == "MonoGame.Framework")
            {
                FieldInfo field = assembly.GetType("Sdl", true).GetField("NativeLibrary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                return (IntPtr)field.GetValue(null);
            }
        }

        return IntPtr.Zero;
    }

    #endregion

    #region Keyboard

    /// <summary>
    /// SDL event watch: after every key press or release in the game's window, the controller's
    /// axes are set again from the keys held.
    /// </summary>
    [UnmanagedCallersOnly]
    private static int OnEvent(IntPtr userData, IntPtr sdlEvent)
    {
        uint type = *(uint*)sdlEvent;
        if (type == SdlKeyDown || type == SdlKeyUp)
        {
            SetAxes();
        }

        return 1;
    }

    /// <summary>
    /// Sets the sticks and the right trigger from SDL's keyboard state.
    /// </summary>
    private static void SetAxes()
    {
        byte* keys = _getKeyboardState(null);

        SetStick(LeftX, LeftY, keys[KeyA], keys[KeyD], keys[KeyW], keys[KeyS]);
        SetStick(RightX, RightY, keys[KeyJ], keys[KeyL], keys[KeyI], keys[KeyK]);
        _joystickSetVirtualAxis(_joystick, RightTrigger, keys[KeySpace] != 0 ? Full : TriggerReleased);
    }

    /// <summary>
    /// Sets one stick; SDL's stick Y axis points down, as on screen.
    /// </summary>
    private static void SetStick(int axisX, int axisY, byte left, byte right, byte up, byte down)
    {
        int x = right - left;
        int y = down - up;
        short length = x != 0 && y != 0 ? Diagonal : Full;

        _joystickSetVirtualAxis(_joystick, axisX, (short)(x * length));
        _joystickSetVirtualAxis(_joystick, axisY, (short)(y * length));
    }

    #endregion
}

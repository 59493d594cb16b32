using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs a game the way its start does (create it, Run()) and drives it from a component: the script runs on its
// own thread, one frame at a time, pressing buttons on SDL's virtual gamepad and answering the Guide on the console.
// Each run has a process of its own (this test program, started again for it): Mesa's GLX crashes when a second
// game of one process opens its window, and each game starts as its start does, with nobody signed in.
public sealed class Driver : GameComponent
{
    public const int A = 0, B = 1, Back = 4, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14, Left_X = 0, Left_Y = 1;

    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickDetachVirtual(int index);
    [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int index);
    [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickClose(IntPtr joystick);
    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    readonly SemaphoreSlim Game_Turn = new SemaphoreSlim(0), Script_Turn = new SemaphoreSlim(0);
    readonly BlockingCollection<string> Answers = new BlockingCollection<string>();
    readonly StringWriter Console_Out = new StringWriter();
    int Pad_Index;
    IntPtr Pad;
    bool Done, Ended;
    Exception Failure;

    Driver(Game game) : base(game) { }

    public string Printed { get { return Console_Out.ToString(); } }

    static readonly string Child_Run = Environment.GetEnvironmentVariable("DRIVER_RUN");
    static string Test;
    static int Runs;

    public static int Main(string[] args)
    {
        string test = Child_Run.Split(':')[0];
        MethodInfo method = typeof(Driver).Assembly.GetTypes().Select(type => type.GetMethod(test)).Single(found => found != null);
        try { method.Invoke(Activator.CreateInstance(method.DeclaringType), null); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return 1; }
        return 2;
    }

    // Runs the game in a process of its own; its saves go to a data folder that the runs of one test share.
    public static void Run<T>(Action<Driver> script, [System.Runtime.CompilerServices.CallerMemberName] string test = "") where T : Game, new()
    {
        if (test != Test)
        {
            Test = test;
            Runs = 0;
            if (Child_Run == null) Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
        }
        string run = test + ":" + Runs++;
        if (Child_Run != null)
        {
            if (Child_Run != run) return;
            Run(new T(), script);
            Environment.Exit(0);
        }
        ProcessStartInfo start = new ProcessStartInfo(Environment.ProcessPath, "\"" + typeof(Driver).Assembly.Location + "\"") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["DRIVER_RUN"] = run;
        using (Process child = Process.Start(start))
        {
            Task<string> output = child.StandardOutput.ReadToEndAsync(), errors = child.StandardError.ReadToEndAsync();
            if (!child.WaitForExit(600000)) child.Kill();
            if (child.ExitCode != 0) throw new Xunit.Sdk.XunitException(run + " failed (" + child.ExitCode + "):\n" + errors.Result + output.Result);
        }
    }

    static void Run(Game game, Action<Driver> script)
    {
        Driver driver = new Driver(game);
        game.Components.Add(driver);
        // one Update and one Draw a frame, as on the Xbox, however slow this machine draws: SDL reads the pad once a frame
        game.IsFixedTimeStep = false;
        driver.Pad_Index = SDL_JoystickAttachVirtual(1, 6, 15, 1);
        driver.Pad = SDL_JoystickOpen(driver.Pad_Index);
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        Console.SetIn(new Answer_Reader(driver.Answers));
        Console.SetOut(TextWriter.Synchronized(driver.Console_Out));
        Thread thread = new Thread(() =>
        {
            driver.Script_Turn.Wait();
            try { script(driver); }
            catch (Exception e) { driver.Failure = e; }
            driver.Done = true;
            driver.Game_Turn.Release();
        });
        thread.Start();
        try { game.Run(); }
        finally
        {
            driver.Ended = true;
            driver.Script_Turn.Release();
            driver.Answers.Add(null);
            thread.Join();
            driver.Unplug();
            Console.SetIn(input);
            Console.SetOut(output);
            game.Dispose();
        }
        if (driver.Failure != null) throw new Exception(driver.Failure.Message + "\nPrinted:\n" + driver.Printed, driver.Failure);
    }

    public override void Update(GameTime gameTime)
    {
        if (Done) { Game.Exit(); return; }
        Script_Turn.Release();
        Game_Turn.Wait();
        if (Done) Game.Exit();
    }

    public bool Has_Ended { get { return Ended; } }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Ended; i++)
        {
            Game_Turn.Release();
            Script_Turn.Wait();
        }
    }

    // steps frames until the condition holds; fails after a minute
    public void Until(Func<bool> condition)
    {
        Stopwatch waited = Stopwatch.StartNew();
        while (!condition())
        {
            if (waited.Elapsed.TotalSeconds > 60 || Ended) throw new TimeoutException("condition not met after " + waited.Elapsed);
            Frames(1);
        }
    }

    public void Hold(int button, bool down) { SDL_JoystickSetVirtualButton(Pad, button, (byte)(down ? 1 : 0)); }

    public void Tap(int button)
    {
        Hold(button, true);
        Frames(3);
        Hold(button, false);
        Frames(3);
    }

    // moves down the menu to the item and takes it
    public void Choose(int item)
    {
        for (int i = 0; i < item; i++) Tap(Down);
        Tap(A);
    }

    public void Stick(int axis, short value, int frames = 3)
    {
        SDL_JoystickSetVirtualAxis(Pad, axis, value);
        Frames(frames);
        SDL_JoystickSetVirtualAxis(Pad, axis, 0);
        Frames(3);
    }

    public void Unplug()
    {
        if (Pad == IntPtr.Zero) return;
        SDL_JoystickClose(Pad);
        SDL_JoystickDetachVirtual(Pad_Index);
        Pad = IntPtr.Zero;
    }

    // the line the Guide's next message box or keyboard reads; null ends the input
    public void Answer(string line) { Answers.Add(line); }

    public T Get<T>(string path) { return (T)Get(path); }

    public object Get(string path)
    {
        object value = Game;
        foreach (string name in path.Split('.'))
        {
            Type type = value.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            value = field != null ? field.GetValue(value) : type.GetProperty(name).GetValue(value);
        }
        return value;
    }

    public void Set(string path, object value)
    {
        int dot = path.LastIndexOf('.');
        object owner = dot < 0 ? Game : Get(path.Substring(0, dot));
        owner.GetType().GetField(path.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
    }

    public string Screen { get { return Get("State").ToString(); } }

    public void Until_Screen(string screen) { Until(() => Screen == screen && Get<int>("Fade") == 0 && Get<int>("Fade_Target") == 0); }

    sealed class Answer_Reader : TextReader
    {
        readonly BlockingCollection<string> Lines;
        public Answer_Reader(BlockingCollection<string> lines) { Lines = lines; }
        public override string ReadLine() { return Lines.Take(); }
    }
}

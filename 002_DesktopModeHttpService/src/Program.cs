/*
 * Runs a local HTTP control service for a desktop drawing board window, tied to the lifetime of
 * another process given by PID. Main parses options, sets up a per-run Markdown log folder, prunes
 * old log folders in the background, starts an HttpListener, and then runs a WPF Application on
 * the STA main thread. A background loop takes each request, lowercases its path and looks it up
 * in a route table of handlers. Handlers that touch the window marshal onto the WPF dispatcher,
 * and _window and _initConfig are the static state they share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using dotnetCampus.Cli;
using Newtonsoft.Json;
using Walterlv.Logging;
using Walterlv.Logging.Markdown;

namespace DesktopMode.HttpService
{
    class Program
    {
        /// <summary>
        /// Created once in StartListener and read by the request loop for the rest of the process
        /// lifetime.
        /// </summary>
        private static HttpListener _listener;
        /// <summary>
        /// The single board window. It is null until the first show request and becomes null again
        /// after a close, and every access to it runs inside a dispatcher callback on the UI
        /// thread.
        /// </summary>
        private static DesktopBoardWindow _window;
        /// <summary>
        /// Stays null unless Main reaches the PID branch, which is also the only path that starts
        /// the request handlers that log through it.
        /// </summary>
        private static ILogger _logger;
        /// <summary>
        /// Pen settings from SetInitConfig, applied only when ShowBoardWindow creates a new window.
        /// Both fields start null, so nothing is applied until one is set.
        /// </summary>
        private static ConfigJsonObj _initConfig = new ConfigJsonObj();

        /// <summary>
        /// Each run writes into its own subfolder here, and the startup cleanup scans this folder
        /// for old ones.
        /// </summary>
        private static string LogFileDirBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velsatec", "DesktopMode", "Log");

        /// <summary>
        /// WPF needs its UI thread to be single-threaded apartment, and the Application and all
        /// windows live on this main thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            var commandLineContext = CommandLine.Parse(args);
            StartOptions startOptions = commandLineContext.As<StartOptions>();
            // Without both an address and a PID, Main returns straight away and the process ends
            // without listening.
            if (startOptions.Address != null)
            {
                if (startOptions.PID.HasValue)
                {
                    // GetProcessById throws if no process has that ID, which ends startup before
                    // any listener exists.
                    Process proc = Process.GetProcessById(startOptions.PID.Value);
                    proc.EnableRaisingEvents = true;
                    // The handler is attached before HasExited is checked, so an exit is either
                    // caught by the handler or seen by the check below. Either way, this service
                    // does not outlive the watched process.
                    proc.Exited += (_, _) =>
                    {
                        Environment.Exit(0);
                        return;
                    };
                    if (proc.HasExited) return;

                    // The folder name is the start time as yyyyMMdd_HHmmss, then a comma, then
                    // this process's ID. The cleanup below parses the part before the comma back
                    // with the same format.
                    var logFileDir = Path.Combine(LogFileDirBase, $"{DateTime.Now:yyyyMMdd_HHmmss},{Process.GetCurrentProcess().Id}");
                    // Creating this subfolder also creates LogFileDirBase, which the cleanup task
                    // then enumerates.
                    Directory.CreateDirectory(logFileDir);

                    _logger = new MarkdownLogger(
                        new FileInfo(Path.Combine(logFileDir, "Info.md")),
                        new FileInfo(Path.Combine(logFileDir, "Error.md")),
                            lineSeparator: "\n");

#pragma warning disable CS4014
                    // Pruning runs unawaited so startup does not wait on disk work, and the
                    // warning for the unawaited task is suppressed around it.
                    Task.Run(() =>
                    {
                        var dirs = Directory.EnumerateDirectories(LogFileDirBase);
                        var now = DateTime.Now;
                        foreach (var dir in dirs)
                        {
                            // A failure on one folder is swallowed so the scan continues with the
                            // rest.
                            try
                            {
                                var dirInfo = new DirectoryInfo(dir);
                                // Folders whose name does not parse are kept. Those at least seven
                                // days old are deleted with their contents, so the folder just
                                // made for this run is never removed.
                                if (DateTime.TryParseExact(dirInfo.Name.Split(',')[0], "yyyyMMdd_HHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out var startTime) &&
                                    now - startTime >= TimeSpan.FromDays(7))
                                {
                                    dirInfo.Delete(true);
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    });
#pragma warning restore CS4014

                    // The listener accepts connections from here on, but none are taken until
                    // HandleRequest starts its loop.
                    StartListener(startOptions.Address);
                    _logger.Message($"Listen at {startOptions.Address}", nameof(Main));
                    // The Application must exist before HandleRequest starts, because every
                    // handler reaches the UI thread through Application.Current.Dispatcher.
                    Application app = new Application { MainWindow = new Window() };
                    // Starts the request loop on a thread-pool thread and returns at once.
                    // Dispatcher work queued by handlers waits until app.Run begins pumping.
                    HandleRequest();
                    // Exceptions thrown on the UI thread are written to the error log.
                    app.DispatcherUnhandledException += (_, e) => { _logger.Error(e.Exception, null, nameof(Main)); };
                    JsonConvert.SerializeObject(new
                    {
                        Handle = 123,
                    });
                    new DesktopBoardWindow();
                    // Blocks the main thread in the dispatcher loop until the application shuts
                    // down or Environment.Exit ends the process.
                    app.Run();
                }
            }
        }

        private static void StartListener(string address)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + address + "/");
            // Writes to a client that has disconnected then fail silently instead of throwing into
            // the handler.
            _listener.IgnoreWriteExceptions = true;
            _listener.Start();
        }

        static void HandleRequest()
        {
            // Requests are taken and handled one at a time: the next GetContextAsync starts only
            // after the current response is closed.
            Task.Run(async () =>
            {
                for (; ; )
                {
                    var context = await _listener.GetContextAsync();
                    var request = context.Request;
                    var response = context.Response;
                    // Lowercasing makes route matching case-insensitive, so /API/ShowBoard maps to
                    // the same handler. The route keys must therefore be lowercase.
                    var url = request.Url.AbsolutePath.ToLower();
                    if (_handlers.TryGetValue(url, out var handle))
                    {
                        try
                        {
                            var ret = await handle(request, response);
                            // A handler returns false to mean the route does not apply, such as a
                            // non-POST to SetConfig, and this turns into 404.
                            if (!ret)
                            {
                                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                            }
                        }
                        catch (Exception e)
                        {
                            // The exception is logged with the path as context, and the client
                            // gets 500.
                            _logger.Error(e, url, nameof(HandleRequest));
                            context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                        }
                    }
                    else
                    {
                        context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    }
                    // Closing sends the response, including any body a handler wrote. Exit is the
                    // one handler that closes it itself.
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// The route table is keyed by lowercase path. Each handler sets its own status code and
        /// returns whether the route applied.
        /// </summary>
        private static Dictionary<string, Func<HttpListenerRequest, HttpListenerResponse, Task<bool>>> _handlers = new Dictionary<string, Func<HttpListenerRequest, HttpListenerResponse, Task<bool>>>
        {
            { "/api/showboard", ShowBoardWindow },
            { "/api/hideboard", HideBoardWindow },
            { "/api/closeboard", CloseBoardWindow },
            { "/api/exit", Exit },
            { "/api/switchmode", SwitchMode },
            { "/api/clear", Clear },
            { "/api/undo", Undo },
            { "/api/redo", Redo },
            { "/api/setconfig", SetConfig },
            { "/api/setinitconfig", SetInitConfig },
            { "/api/clearslides", ClearSlides },
            { "/api/gotoslide", GoToSlide },
        };

        /// <summary>
        /// Request body shapes. Their nullable properties let an absent field stay null, so
        /// handlers can tell it apart from a zero value.
        /// </summary>
        public class ModeJsonObj
        {
            public string Mode { get; set; }
        }

        public class PageNumJsonObj
        {
            public int? PageNum { get; set; }
        }

        public class ConfigJsonObj
        {
            public double? PenThickness { get; set; }
            public string PenColor { get; set; }
        }

        /// <summary>
        /// Values are in device pixels, and ShowBoardWindow converts them to WPF units.
        /// </summary>
        public class WindowPositionJsonObj
        {
            public int? X { get; set; }
            public int? Y { get; set; }
            public int? Width { get; set; }
            public int? Height { get; set; }
        }

        /// <summary>
        /// Creates the window on first use, optionally moves or resizes it, shows it, and answers
        /// with its native handle as JSON, e.g. {"Handle":1234}.
        /// </summary>
        private static async Task<bool> ShowBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            var handle = IntPtr.Zero;
            using (StreamReader reader = new StreamReader(request.InputStream))
            {
                var body = await reader.ReadToEndAsync();
                // A JSON null body gives a null obj, so all four values stay null and the window
                // is only shown.
                var obj = JsonConvert.DeserializeObject<WindowPositionJsonObj>(body);
                var (x, y, width, height) = (obj?.X, obj?.Y, obj?.Width, obj?.Height);
                // Send priority runs this ahead of other queued dispatcher work. Awaiting it
                // ensures handle is set before the response is written.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Init config is applied only here, at creation, so a later SetInitConfig
                    // affects only a window made after the next close.
                    if (_window == null)
                    {
                        _window = new DesktopBoardWindow();
                        if (_initConfig.PenColor != null)
                        {
                            _window.SetInkColor(_initConfig.PenColor);
                        }
                        if (_initConfig.PenThickness.HasValue)
                        {
                            _window.SetInkThickness(_initConfig.PenThickness.Value);
                        }
                    }
                    // EnsureHandle creates the native window without showing it, so the DPI
                    // transform can be read even before the first Show.
                    handle = new WindowInteropHelper(_window).EnsureHandle();
                    // TransformFromDevice maps device pixels to device-independent units. At 150%
                    // scaling, an X of 300 becomes 200.
                    var dpi = HwndSource.FromHwnd(handle).CompositionTarget.TransformFromDevice;
                    Point? position = null;
                    Size? size = null;
                    // Position and size are each applied only when both of their values are
                    // present, so a lone X or Width is ignored.
                    if (x != null && y != null)
                    {
                        position = dpi.Transform(new Point(x.Value, y.Value));
                    }
                    if (width != null && height != null)
                    {
                        // Width and height are scaled as a point so they get the same DPI factor
                        // as the position.
                        var p = dpi.Transform(new Point(width.Value, height.Value));
                        size = new Size(p.X, p.Y);
                    }
                    if (position != null || size != null)
                    {
                        _window.UpdateWindowPosition(position, size);
                    }
                    if (_window.Visibility != Visibility.Visible)
                    {
                        _window.Show();
                    }
                }, System.Windows.Threading.DispatcherPriority.Send);
                response.StatusCode = (int)HttpStatusCode.OK;
                // ASCII is enough here because the JSON holds only a property name and a number.
                await response.OutputStream.WriteAsync(System.Text.Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(new
                {
                    Handle = handle.ToInt64()
                })));
                _logger.Message($"Show Window {handle}", nameof(ShowBoardWindow));
                return true;
            }
        }

        private static async Task<bool> HideBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // Hiding keeps the instance, so the next show reuses it rather than building a
                // fresh one with init config.
                _window?.Hide();
            });
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"Hide Window", nameof(HideBoardWindow));
            return true;
        }

        private static async Task<bool> CloseBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (_window != null)
                {
                    _window.Close();
                    // Clearing the field makes the next ShowBoardWindow build a new window and
                    // reapply _initConfig.
                    _window = null;
                }
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"Close Window", nameof(CloseBoardWindow));
            return true;
        }

        private static async Task<bool> Exit(HttpListenerRequest request, HttpListenerResponse response)
        {
            response.StatusCode = (int)HttpStatusCode.NoContent;
            // The response is closed here because Environment.Exit ends the process at once and
            // the request loop never reaches its own Close. The return that follows is never
            // reached.
            response.Close();
            Environment.Exit(0);
            return await Task.FromResult(true);
        }

        private static async Task<bool> SwitchMode(HttpListenerRequest request, HttpListenerResponse response)
        {
            // Only POST is accepted. Any other method, a missing mode or an unknown value falls
            // through to 400, and mode values are matched case-sensitively.
            if (request.HttpMethod.ToLower() == "post")
            {
                using (StreamReader reader = new StreamReader(request.InputStream))
                {
                    var body = await reader.ReadToEndAsync();
                    var obj = JsonConvert.DeserializeObject<ModeJsonObj>(body);

                    switch (obj?.Mode)
                    {
                        // The pen, eraser and transparency modes each switch the window's input
                        // mode. With no window open, they still answer 204.
                        case "pen":
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                                {
                                    _window?.GotoInk();
                                }, System.Windows.Threading.DispatcherPriority.Send);

                            response.StatusCode = (int)HttpStatusCode.NoContent;
                            return true;
                        case "eraser":
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                                {
                                    _window?.GotoEraser();
                                }, System.Windows.Threading.DispatcherPriority.Send);

                            response.StatusCode = (int)HttpStatusCode.NoContent;
                            return true;
                        case "transparency":
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                                {
                                    _window?.GotoSelect();
                                }, System.Windows.Threading.DispatcherPriority.Send);

                            response.StatusCode = (int)HttpStatusCode.NoContent;
                            _logger.Message($"SwitchMode {body}", nameof(SwitchMode));
                            return true;
                        default:
                            break;
                    }
                }
            }

            response.StatusCode = (int)HttpStatusCode.BadRequest;
            return true;
        }

        private static async Task<bool> Clear(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.CleanInk();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"Clear", nameof(Clear));
            return true;
        }

        private static async Task<bool> Undo(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.Undo();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"Undo", nameof(Undo));
            return true;
        }

        private static async Task<bool> Redo(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.Redo();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"Redo", nameof(Redo));
            return true;
        }

        private static async Task<bool> SetConfig(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() == "post")
            {
                using (StreamReader reader = new StreamReader(request.InputStream))
                {
                    var body = await reader.ReadToEndAsync();
                    var config = JsonConvert.DeserializeObject<ConfigJsonObj>(body);
                    // A JSON null body gives no object and is answered with 400 rather than 404.
                    if (config == null)
                    {
                        response.StatusCode = (int)HttpStatusCode.BadRequest;
                        return true;
                    }

                    // Only fields present in the body change the window. If no window is open,
                    // nothing is applied or kept, unlike SetInitConfig, which stores values for a
                    // future window.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        if (config.PenThickness != null)
                        {
                            _window?.SetInkThickness(config.PenThickness.Value);
                        }
                        if (config.PenColor != null)
                        {
                            _window?.SetInkColor(config.PenColor);
                        }
                    }, System.Windows.Threading.DispatcherPriority.Send);

                    response.StatusCode = (int)HttpStatusCode.OK;
                    var stream = response.OutputStream;
                    // The parsed config is echoed back with null fields left out, e.g. a body of
                    // {"PenColor":"#FF0000"} returns just that field.
                    var buff = System.Text.Encoding.ASCII.GetBytes(
                        JsonConvert.SerializeObject(config, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                        }));
                    await stream.WriteAsync(buff.AsMemory());
                    _logger.Message($"SetConfig {body}", nameof(SetConfig));
                    return true;
                }
            }
            // Non-POST returns false, which HandleRequest turns into 404.
            return false;
        }

        private static async Task<bool> SetInitConfig(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() == "post")
            {
                using (StreamReader reader = new StreamReader(request.InputStream))
                {
                    var body = await reader.ReadToEndAsync();
                    var config = JsonConvert.DeserializeObject<ConfigJsonObj>(body);
                    if (config == null)
                    {
                        response.StatusCode = (int)HttpStatusCode.BadRequest;
                        return true;
                    }

                    // Fields are merged, so setting only PenColor keeps an earlier PenThickness.
                    // The values wait in _initConfig until ShowBoardWindow next creates a window.
                    if (config.PenThickness != null)
                    {
                        _initConfig.PenThickness = config.PenThickness;
                    }
                    if (config.PenColor != null)
                    {
                        _initConfig.PenColor = config.PenColor;
                    }

                    response.StatusCode = (int)HttpStatusCode.OK;
                    var stream = response.OutputStream;
                    var buff = System.Text.Encoding.ASCII.GetBytes(
                        JsonConvert.SerializeObject(config, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                        }));
                    await stream.WriteAsync(buff.AsMemory());
                    _logger.Message($"SetInitConfig {body}", nameof(SetInitConfig));
                    return true;
                }
            }
            return false;
        }

        private static async Task<bool> ClearSlides(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.ClearSlides();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message($"ClearSlides", nameof(ClearSlides));
            return true;
        }

        private static async Task<bool> GoToSlide(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() == "post")
            {
                using (StreamReader reader = new StreamReader(request.InputStream))
                {
                    var body = await reader.ReadToEndAsync();
                    var pageNum = JsonConvert.DeserializeObject<PageNumJsonObj>(body)?.PageNum;
                    // A body without PageNum is still answered with 204 and changes nothing.
                    if (pageNum != null)
                    {
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            _window?.GoToSlide(pageNum.Value);
                        }, System.Windows.Threading.DispatcherPriority.Send);
                    }
                    
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    _logger.Message($"GoToSlide {body}", nameof(GoToSlide));
                    return true;
                }
            }
            // Non-POST requests get 400 here, unlike SetConfig and SetInitConfig, which report 404
            // by returning false.
            response.StatusCode = (int)HttpStatusCode.BadRequest;
            return true;
        }
    }
}

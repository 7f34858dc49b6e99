/*
 * Runs a local HTTP control service for a WPF blackboard window, and exits when a given parent
 * process exits. Main reads the listen address and parent PID from the command line and ties its
 * own exit to the parent's. It then creates a per-run Markdown log folder and prunes week-old ones
 * in the background. Next it starts the HttpListener and a background loop that looks up each
 * request's lower-cased path in a route table. Handlers read JSON bodies off the UI thread,
 * marshal window work onto the WPF dispatcher and set the status code, and the loop then closes
 * the response. The board window and the initial pen/background settings are static fields that
 * handlers read and replace.
 */
using dotnetCampus.Cli;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Walterlv.Logging;
using Walterlv.Logging.Markdown;

namespace Blackboard.HttpService
{
    class Program
    {
        /// <summary>
        /// Created and started by StartListener before HandleRequest begins reading contexts from
        /// it.
        /// </summary>
        private static HttpListener _listener;
        /// <summary>
        /// Null until the first showboard request and again after closeboard; it is read and
        /// assigned only inside dispatcher callbacks, so on the UI thread.
        /// </summary>
        private static BlackboardWindow _window;
        /// <summary>
        /// Defaults applied only when ShowBoardWindow creates a new window; setinitconfig merges
        /// non-null fields in, so changes do not reach a window that is already open.
        /// </summary>
        private static ConfigJsonObj _initConfig = new ConfigJsonObj();
        /// <summary>
        /// Assigned only in Main's live-parent branch; every later return path exits before the
        /// listener starts, so handlers can use it without a null check.
        /// </summary>
        private static ILogger _logger;
        /// <summary>
        /// Each run gets a subfolder named "yyyyMMdd_HHmmss,PID" under this root, and the cleanup
        /// task parses the part before the comma.
        /// </summary>
        private static String LogFileDirBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velsatec", "Blackboard", "Log");

        /// <summary>
        /// WPF requires the thread that creates the Application and windows to be STA.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // If either -a or -p is missing, Main returns without starting the listener or the UI.
            var option = CommandLine.Parse(args).As<StartOptions>();
            if (option.Address == null)
            {
                return;
            }
            if (option.PID == null)
            {
                return;
            }
            // GetProcessById throws if no process has that id; EnableRaisingEvents must be true
            // for Exited to fire, and the handler ends this process when the parent does.
            var proc = System.Diagnostics.Process.GetProcessById((int)option.PID);
            proc.EnableRaisingEvents = true;
            proc.Exited += (_, _) => Environment.Exit(0);
            // This check covers a parent that exited before the Exited handler was attached.
            if (!proc.HasExited)
            {
                // The PID suffix keeps two runs started in the same second from sharing a folder.
                string LogFileDir = Path.Combine(LogFileDirBase, String.Format("{0:yyyyMMdd_HHmmss},{1}", DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id));
                Directory.CreateDirectory(LogFileDir);
                _logger = new MarkdownLogger(new FileInfo(Path.Combine(LogFileDir, "Info.md")), new FileInfo(Path.Combine(LogFileDir, "Error.md")), "\n");
            }
            else
            {
                return;
            }
            // Fire-and-forget cleanup that runs alongside startup; the current run's folder was
            // just created, so the base directory exists when it is enumerated.
            Task.Run(() => {
                var dirNameList = Directory.EnumerateDirectories(LogFileDirBase);
                DateTime currentTime = DateTime.Now;
                foreach (var dirPath in dirNameList)
                {
                    // Any exception while parsing or deleting one folder is swallowed, so the rest
                    // are still checked.
                    try
                    {
                        var dirInfo = new DirectoryInfo(dirPath);
                        DateTime logTime;
                        // Folders whose name before the comma does not match the timestamp format
                        // are left alone.
                        if (DateTime.TryParseExact(dirInfo.Name.Split(',')[0], "yyyyMMdd_HHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out logTime))
                        {
                            // Example: a folder stamped exactly 7 days ago is deleted, one stamped
                            // 6 days 23 hours ago is kept.
                            if (currentTime - logTime >= TimeSpan.FromDays(7))
                            {
                                dirInfo.Delete(true);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            });
            // The listener can queue connections now; they are only served once HandleRequest runs
            // below.
            StartListener(option.Address);
            _logger.Message($"Listen at {option.Address}", nameof(Main));
            // A never-shown Window is set as MainWindow, so board windows do not become the main
            // window and closing the board does not end the application.
            Application app = new Application()
            {
                MainWindow = new Window()
            };
            // Started after the Application exists because every handler reaches the UI through
            // Application.Current.Dispatcher.
            HandleRequest();
            // UI-thread exceptions are logged; Handled is not set, so WPF's default handling still
            // follows.
            app.DispatcherUnhandledException += (_, e) =>
            {
                _logger.Error(e.Exception, null, nameof(Main));
            };
            JsonConvert.SerializeObject(new { A = 123 });
            new BlackboardWindow();
            // Blocks on the dispatcher loop; the process ends through Environment.Exit from the
            // parent-exit handler or the exit route.
            app.Run();
        }

        private static void StartListener(String address)
        {
            _listener = new();
            _listener.Prefixes.Add($"http://{address}/");
            // Stops write failures, such as a client disconnecting mid-response, from being thrown
            // from response output.
            _listener.IgnoreWriteExceptions = true;
            _listener.Start();
        }

        /// <summary>
        /// Requests are served one at a time: the next GetContextAsync runs only after the current
        /// handler finishes and its response is closed, so a slow handler delays all later
        /// requests.
        /// </summary>
        private static void HandleRequest()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await _listener.GetContextAsync();
                    var request = context.Request;
                    var response = context.Response;

                    // Matching is case-insensitive and ignores the query string, e.g.
                    // "/API/Undo?x=1" becomes "/api/undo".
                    String path = request.Url.AbsolutePath.ToLower();
                    if (_handlers.TryGetValue(path, out var handler))
                    {
                        try
                        {
                            // A false result means the handler declined the request and is turned
                            // into 404; SetConfig and SetInitConfig do this for non-POST methods.
                            if (!await handler(request, response))
                            {
                                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e, path, nameof(HandleRequest));
                            // The exception is logged with the path and the client gets 500; the
                            // loop keeps running.
                            context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                        }
                    }
                    else
                    {
                        context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                    }
                    // Closing sends whatever status and body the handler set.
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Keys must be lower-case exact paths, since lookups use the lower-cased path; each
        /// handler returns true once it has set the response.
        /// </summary>
        private static Dictionary<String, Func<HttpListenerRequest, HttpListenerResponse, Task<Boolean>>> _handlers =
            new()
            {
                {"/api/showboard", ShowBoardWindow},
                {"/api/hideboard", HideBoardWindow},
                {"/api/closeboard", CloseBoardWindow},
                {"/api/exit", Exit },
                {"/api/switchmode", SwitchMode },
                {"/api/clear", Clear },
                {"/api/undo", Undo },
                {"/api/redo", Redo },
                {"/api/setconfig", SetConfig },
                {"/api/setinitconfig", SetInitConfig },
                {"/api/clearslides", ClearSlides },
                {"/api/gotoslide", GoToSlide },
                {"/api/takeimage", TakeImage }
            };

        /// <summary>
        /// Coordinates in physical device pixels; ShowBoardWindow converts them to WPF
        /// device-independent units.
        /// </summary>
        public class WindowPositionJsonObj
        {
            public int? X { get; set; }

            public int? Y { get; set; }

            public int? Width { get; set; }

            public int? Height { get; set; }
        }

        /// <summary>
        /// Accepts any HTTP method; an empty body deserializes to null, leaving every value null,
        /// so the window is shown without being moved or resized.
        /// </summary>
        private static async Task<Boolean> ShowBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            IntPtr winHandle = IntPtr.Zero;
            using (var reader = new StreamReader(request.InputStream))
            {
                var originJsonObj = JsonConvert.DeserializeObject<WindowPositionJsonObj>(await reader.ReadToEndAsync());
                int? x = originJsonObj?.X, y = originJsonObj?.Y, width = originJsonObj?.Width, height = originJsonObj?.Height;
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Lazily creates the window and applies any stored initial settings only at
                    // creation.
                    if (_window == null)
                    {
                        _window = new BlackboardWindow();
                        if (_initConfig.Background != null)
                        {
                            _window.SetBackground(_initConfig.Background);
                        }
                        if (_initConfig.PenColor != null)
                        {
                            _window.SetInkColor(_initConfig.PenColor);
                        }
                        if (_initConfig.PenThickness != null)
                        {
                            _window.SetInkThickness((double)_initConfig.PenThickness);
                        }
                    }

                    // EnsureHandle creates the native window without showing it, which HwndSource
                    // needs and which supplies the handle returned to the client.
                    winHandle = new WindowInteropHelper(_window).EnsureHandle();
                    // TransformFromDevice scales device pixels to device-independent units, e.g.
                    // at 150% display scaling x=300 becomes 200.
                    Matrix matrix = HwndSource.FromHwnd(winHandle).CompositionTarget.TransformFromDevice;
                    Point? topleft = null;
                    Size? size = null;
                    if (x != null && y != null)
                    {
                        topleft = matrix.Transform(new Point((double)x, (double)y));
                    }
                    // Width and height go through the same scaling matrix as a point, e.g.
                    // 1920×1080 at 200% becomes 960×540.
                    if (width != null && height != null)
                    {
                        var length = matrix.Transform(new Point((double)width, (double)height));
                        size = new Size(length.X, length.Y);
                    }
                    // Each pair applies only when both of its values are present, so an x without
                    // a y is ignored.
                    if (topleft != null || size != null)
                    {
                        _window.UpdateWindowPosition(topleft, size);
                    }

                    if (_window.Visibility != Visibility.Visible)
                    {
                        _window.Show();
                    }
                }, System.Windows.Threading.DispatcherPriority.Send);
                response.StatusCode = (int)HttpStatusCode.OK;
                // Responds with JSON {"WindowHandle": n}; winHandle was set inside the dispatcher
                // callback, which has completed by the time of this await.
                await response.OutputStream.WriteAsync(System.Text.Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(new { WindowHandle = winHandle.ToInt64() })));
                _logger.Message($"Show Window {winHandle}", nameof(ShowBoardWindow));
                return true;
            }
        }

        /// <summary>
        /// Hiding keeps the window and its ink; a later showboard shows the same window again, and
        /// 204 is returned even if no window exists.
        /// </summary>
        private static async Task<Boolean> HideBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.Hide();
            });
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("Hide Window", nameof(HideBoardWindow));
            return true;
        }

        /// <summary>
        /// After closing, the next showboard builds a new window with the initial settings.
        /// </summary>
        private static async Task<Boolean> CloseBoardWindow(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (_window != null)
                {
                    _window.Close();
                    _window = null;
                }
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("Close Window", nameof(CloseBoardWindow));
            return true;
        }

        /// <summary>
        /// The response is closed here because Environment.Exit does not return, so the loop's
        /// Close would never run.
        /// </summary>
        private static async Task<Boolean> Exit(HttpListenerRequest request, HttpListenerResponse response)
        {
            response.StatusCode = (int)HttpStatusCode.NoContent;
            response.Close();
            Environment.Exit(0);
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Expected values are "pen" or "eraser", compared case-sensitively.
        /// </summary>
        public class ModeJsonObj
        {
            public String Mode { get; set; }
        }

        /// <summary>
        /// Only POST is accepted; other methods get 400.
        /// </summary>
        private static async Task<Boolean> SwitchMode(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() != "post")
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                return true;
            }
            using (var reader = new StreamReader(request.InputStream))
            {
                String body = await reader.ReadToEndAsync();
                // A null body or missing Mode yields null and falls to the 400 branch.
                String mode = JsonConvert.DeserializeObject<ModeJsonObj>(body)?.Mode;
                if (mode == "pen")
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        _window?.GotoInk();
                    }, System.Windows.Threading.DispatcherPriority.Send);
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    return true;
                }
                else if (mode == "eraser")
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        _window?.GotoEraser();
                    }, System.Windows.Threading.DispatcherPriority.Send);
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    _logger.Message("SwitchMode " + body, nameof(SwitchMode));
                    return true;
                }
                else
                {
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                    return true;
                }
            }
        }

        /// <summary>
        /// Clear, Undo and Redo do nothing when no window exists but still answer 204.
        /// </summary>
        private static async Task<Boolean> Clear(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.CleanInk();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("Clear", nameof(Clear));
            return true;
        }

        private static async Task<Boolean> Undo(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.Undo();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("Undo", nameof(Undo));
            return true;
        }

        private static async Task<Boolean> Redo(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.Redo();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("Redo", nameof(Redo));
            return true;
        }

        /// <summary>
        /// Shared body shape for setconfig and setinitconfig; a null field means leave that setting
        /// unchanged.
        /// </summary>
        public class ConfigJsonObj
        {
            public Double? PenThickness { get; set; }

            public String PenColor { get; set; }

            public String Background { get; set; }
        }

        /// <summary>
        /// Non-POST returns false, which the loop turns into 404.
        /// </summary>
        private static async Task<Boolean> SetConfig(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() != "post")
            {
                return false;
            }
            using (var reader = new StreamReader(request.InputStream))
            {
                String body = await reader.ReadToEndAsync();
                // A body of "null" or an empty body gives null and 400; malformed JSON throws and
                // becomes 500 in the loop.
                ConfigJsonObj config = JsonConvert.DeserializeObject<ConfigJsonObj>(body);
                if (config == null)
                {
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                    return true;
                }
                // Settings go only to the current window and are not stored, so a window created
                // after closeboard starts from the initial settings again.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (config.PenThickness != null)
                    {
                        _window?.SetInkThickness((double)config.PenThickness);
                    }
                    if (config.PenColor != null)
                    {
                        _window?.SetInkColor(config.PenColor);
                    }
                    if (config.Background != null)
                    {
                        _window?.SetBackground(config.Background);
                    }
                }, System.Windows.Threading.DispatcherPriority.Send);
                response.StatusCode = (int)HttpStatusCode.OK;
                // Echoes the accepted fields with nulls omitted, e.g. {"PenColor":"#FF0000"} comes
                // back unchanged; ASCII encoding turns any non-ASCII character into '?'.
                await response.OutputStream.WriteAsync(System.Text.Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(config, new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                })));
                _logger.Message("SetConfig " + body, nameof(SetConfig));
                return true;
            }
        }

        /// <summary>
        /// Merges non-null fields into the stored initial settings without touching an open window;
        /// they take effect when ShowBoardWindow next creates one.
        /// </summary>
        private static async Task<Boolean> SetInitConfig(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() != "post")
            {
                return false;
            }
            using (var reader = new StreamReader(request.InputStream))
            {
                String body = await reader.ReadToEndAsync();
                ConfigJsonObj config = JsonConvert.DeserializeObject<ConfigJsonObj>(body);
                if (config == null)
                {
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                    return true;
                }
                if (config.PenThickness != null)
                {
                    _initConfig.PenThickness = config.PenThickness;
                }
                if (config.PenColor != null)
                {
                    _initConfig.PenColor = config.PenColor;
                }
                if (config.Background != null)
                {
                    _initConfig.Background = config.Background;
                }
                response.StatusCode = (int)HttpStatusCode.OK;
                await response.OutputStream.WriteAsync(System.Text.Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(config, new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                })));
                _logger.Message("SetInitConfig " + body, nameof(SetInitConfig));
                return true;
            }
        }

        private static async Task<Boolean> ClearSlides(HttpListenerRequest request, HttpListenerResponse response)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _window?.ClearSlides();
            }, System.Windows.Threading.DispatcherPriority.Send);
            response.StatusCode = (int)HttpStatusCode.NoContent;
            _logger.Message("ClearSlides", nameof(ClearSlides));
            return true;
        }

        public class PageNumJsonObj
        {
            public int? PageNum { get; set; }
        }

        /// <summary>
        /// A missing or null PageNum skips the window call but still answers 204 and logs the body.
        /// </summary>
        private static async Task<Boolean> GoToSlide(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() != "post")
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                return true;
            }
            using (var reader = new StreamReader(request.InputStream))
            {
                String body = await reader.ReadToEndAsync();
                var pageNum = JsonConvert.DeserializeObject<PageNumJsonObj>(body)?.PageNum;
                if (pageNum != null)
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        _window?.GoToSlide((int)pageNum);
                    }, System.Windows.Threading.DispatcherPriority.Send);
                }
                response.StatusCode = (int)HttpStatusCode.NoContent;
                _logger.Message("GoToSlide " + body, nameof(GoToSlide));
                return true;
            }
        }

        public class ImageFolderPathJsonObj
        {
            public String ImageFolderPath { get; set; }
        }

        /// <summary>
        /// Creates the target folder, including any missing parents, before the window writes into
        /// it.
        /// </summary>
        private static async Task<Boolean> TakeImage(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.HttpMethod.ToLower() != "post")
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                return true;
            }
            using (var reader = new StreamReader(request.InputStream))
            {
                String body = await reader.ReadToEndAsync();
                var ImageFolderPath = JsonConvert.DeserializeObject<ImageFolderPathJsonObj>(body)?.ImageFolderPath;
                if (ImageFolderPath != null)
                {
                    Directory.CreateDirectory(ImageFolderPath);
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        _window?.TakeImage(ImageFolderPath);
                    }, System.Windows.Threading.DispatcherPriority.Send);
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    _logger.Message("TakeImage " + body, nameof(TakeImage));
                    return true;
                }
            }
            // Reached when the body has no ImageFolderPath.
            response.StatusCode = (int)HttpStatusCode.BadRequest;
            return true;
        }
    }
}

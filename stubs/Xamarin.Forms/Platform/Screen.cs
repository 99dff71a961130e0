// Stand-in for Xamarin.Forms' platform renderer: the text screen that prints the visible page and takes typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Text
{
    public class Screen
    {
        static readonly List<Element> overlays = new List<Element>();
        readonly Application app;
        readonly List<Element> numbered = new List<Element>();
        readonly List<Element> visible = new List<Element>();

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public Screen(Application app)
        {
            this.app = app;
            lock (overlays) overlays.Clear();
            MainLoop.Attach();
            Settle(() => app.SendStart());
        }

        // Popups and drawers call these when they open and close; open overlays print after the page and are searched first.
        public static void OpenOverlay(Element overlay) { lock (overlays) { overlays.Remove(overlay); overlays.Add(overlay); } }
        public static void CloseOverlay(Element overlay) { lock (overlays) overlays.Remove(overlay); }
        public static IReadOnlyList<Element> Overlays { get { lock (overlays) return overlays.ToList(); } }

        public Page VisiblePage => app.VisiblePage;

        void Settle(Action action)
        {
            MainLoop.Run(action);
            MainLoop.RunUntilIdle(Timeout, () => Alert.Current != null);
        }

        public string Show()
        {
            var sb = new StringBuilder();
            numbered.Clear();
            visible.Clear();
            var page = app.VisiblePage;
            if (page == null) sb.AppendLine("(no page)");
            else Render(page, 0, sb);
            foreach (var o in Overlays)
            {
                sb.AppendLine("--- popup ---");
                Render(o, 0, sb);
            }
            if (Alert.Current != null) sb.AppendLine(Alert.Current.ToString());
            return sb.ToString();
        }

        void Render(Element e, int depth, StringBuilder sb)
        {
            visible.Add(e);
            var d = e.ScreenDescribe();
            if (d != null)
            {
                numbered.Add(e);
                var name = string.IsNullOrEmpty(e.StyleId) ? "" : e.StyleId + " ";
                sb.Append(' ', depth * 2).Append('#').Append(numbered.Count).Append(' ').Append(name).AppendLine(d.Replace("\r", "").Replace("\n", " | "));
                depth++;
            }
            foreach (var c in e.ScreenChildren().ToList())
                if (!(c is VisualElement v) || v.IsVisible) Render(c, depth, sb);
        }

        // Finds a visible element by x:Name (StyleId), "#N" (number on the last screen) or "quoted text".
        public Element Find(string target)
        {
            Show();
            target = target.Trim();
            if (target.StartsWith("#") && int.TryParse(target.Substring(1), out var n)) return n >= 1 && n <= numbered.Count ? numbered[n - 1] : null;
            var pool = Overlays.SelectMany(o => visible.Where(v => IsIn(v, o))).Concat(visible).ToList();
            if (!target.StartsWith("\""))
            {
                var byName = pool.FirstOrDefault(v => v.StyleId == target);
                if (byName != null) return byName;
            }
            var text = target.Trim('"').Trim();
            string Strip(string s) => s.Trim().Trim('[', ']', '"').Replace(" (tap)", "").Replace(" (disabled)", "").Trim().Trim('[', ']', '"').Trim();
            return pool.Where(numbered.Contains).FirstOrDefault(v => string.Equals(Strip(v.ScreenDescribe()), text, StringComparison.OrdinalIgnoreCase))
                ?? pool.Where(numbered.Contains).FirstOrDefault(v => v.ScreenDescribe().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static bool IsIn(Element e, Element root)
        {
            for (; e != null; e = e.Parent) if (e == root) return true;
            return false;
        }

        // Runs one command line, lets the main loop settle, and returns the screen printed afterwards.
        public string Do(string line)
        {
            var msg = Execute(line ?? "");
            var sb = new StringBuilder();
            if (msg != null) sb.AppendLine(msg);
            lock (MainLoop.Messages) { foreach (var m in MainLoop.Messages) sb.AppendLine("(" + m + ")"); MainLoop.Messages.Clear(); }
            lock (MainLoop.Errors) { foreach (var e in MainLoop.Errors) sb.AppendLine("!! " + e.GetType().Name + ": " + e.Message); MainLoop.Errors.Clear(); }
            sb.Append(Show());
            return sb.ToString();
        }

        public bool Quit { get; private set; }

        string Execute(string line)
        {
            line = line.Trim();
            var alert = Alert.Current;
            if (alert != null && line != "show" && line != "quit" && !line.StartsWith("wait "))
            {
                if (alert.Answer(line)) { Settle(() => { }); return null; }
                return "answer one of: " + string.Join(", ", alert.Buttons);
            }
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "show": Settle(() => { }); return null;
                case "quit": Quit = true; return null;
                case "wait":
                    double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var secs);
                    MainLoop.RunFor(TimeSpan.FromSeconds(secs));
                    Settle(() => { });
                    return null;
                case "back": return Back();
                case "tap": return Tap(rest);
                case "type": return TypeInto(rest);
                default: return "commands: show | tap NAME|#N|\"text\" [INDEX] | type NAME|#N VALUE | back | wait SECONDS | quit";
            }
        }

        static (string target, string rest) SplitTarget(string s)
        {
            s = s.Trim();
            if (s.StartsWith("\""))
            {
                var end = s.IndexOf('"', 1);
                if (end > 0) return (s.Substring(0, end + 1), s.Substring(end + 1).Trim());
            }
            var i = s.IndexOf(' ');
            return i < 0 ? (s, "") : (s.Substring(0, i), s.Substring(i + 1).Trim());
        }

        string Tap(string args)
        {
            var (target, rest) = SplitTarget(args);
            var e = Find(target);
            if (e == null) return "no such element: " + target;
            if (rest != "" && int.TryParse(rest, out var index))
            {
                bool sel = false;
                Settle(() => sel = e.ScreenSelect(index));
                return sel ? null : "cannot select in " + target;
            }
            bool done = false;
            Settle(() => { for (var x = e; x != null && !done; x = x.Parent) done = (!(x is VisualElement v) || v.IsEnabled) && x.ScreenTap(); });
            return done ? null : "nothing happens on tapping " + target;
        }

        string TypeInto(string args)
        {
            var (target, value) = SplitTarget(args);
            if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2);
            var e = Find(target);
            if (e == null) return "no such element: " + target;
            bool done = false;
            Settle(() => done = e.ScreenType(value));
            return done ? null : "cannot type into " + target;
        }

        // The platform's own back handling (an Android activity's OnBackPressed), set by the host: true if it handled the back.
        public static Func<Page, bool> BackPressed { get; set; }

        string Back()
        {
            string r = null;
            Settle(() =>
            {
                var page = app.VisiblePage;
                if (BackPressed != null && BackPressed(page is NavigationPage nav ? nav.CurrentPage : page)) return;
                if (app.Modals.Count > 0)
                {
                    if (!page.SendBackButtonPressed()) app.Nav.PopModalAsync();
                }
                else if (app.MainPage?.SendBackButtonPressed() != true) r = "(the app would close)";
            });
            return r;
        }

        // The interactive loop: prints the screen, reads a command, until quit or end of input.
        public void Run(TextReader input, TextWriter output)
        {
            output.Write(Do("show"));
            while (!Quit)
            {
                output.Write("> ");
                output.Flush();
                var line = input.ReadLine();
                if (line == null) break;
                output.Write(Do(line));
            }
        }
    }

    // One item of a list on the screen: "[index]" with the item's view inside; tapping it selects the item.
    public sealed class ScreenRow : Element
    {
        readonly Action<int> onTap;
        public int Index { get; internal set; }
        public Element Content { get; }
        public ScreenRow(int index, Element content, Action<int> onTap) { Index = index; Content = content; this.onTap = onTap; AddLogicalChild(content); }
        public override string ScreenDescribe() => $"[{Index}]";
        public override bool ScreenTap() { onTap?.Invoke(Index); return onTap != null; }
    }

    // Builds and keeps the item views of a list (through its item template) for the screen.
    public sealed class ScreenRows
    {
        readonly Element owner;
        readonly Func<DataTemplate> template;
        readonly Action<int> onTap;
        readonly Dictionary<object, ScreenRow> rows = new Dictionary<object, ScreenRow>(ReferenceEqualityComparer.Instance);

        public ScreenRows(Element owner, Func<DataTemplate> template, Action<int> onTap) { this.owner = owner; this.template = template; this.onTap = onTap; }

        public IEnumerable<Element> Rows(IEnumerable items)
        {
            var list = items?.Cast<object>().ToList() ?? new List<object>();
            foreach (var k in rows.Keys.Where(k => !list.Contains(k)).ToList()) rows.Remove(k);
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i] ?? DBNull.Value;
                if (!rows.TryGetValue(item, out var row))
                {
                    var view = template().CreateContent(list[i], owner) as Element ?? new Label { Text = list[i]?.ToString() };
                    rows[item] = row = new ScreenRow(i, view, onTap) { Parent = owner };
                }
                row.Index = i;
                yield return row;
            }
        }

        public Element ViewFor(object item) => item != null && rows.TryGetValue(item, out var r) ? r.Content : null;
    }
}

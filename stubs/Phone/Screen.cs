/*
 * Part of the phone stand-in: its display and touch, as plain text. Render prints the page on view
 * (title, loading message, alerts, opened links, then each element in order); Do takes one typed
 * command. An element is named by its x:Name, else by the view-model property its main value is
 * bound to; inside list rows the name gets the row index, e.g. DownloadCommand[1].
 */
using Acr.UserDialogs;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Norrilin.Stubs.Phone
{
    public class Screen
    {
        private readonly PhoneHost _host;
        private readonly List<string> _notices = new List<string>();
        private AlertArguments _confirm;
        private int _openedShown;

        public Screen(PhoneHost host)
        {
            _host = host;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) =>
            {
                if (args.Accept == null || args.Cancel == null)
                {
                    _notices.Add($"[alert] {args.Title}: {args.Message} ({args.Accept ?? args.Cancel})");
                    args.SetResult(args.Accept != null);
                }
                else
                {
                    _confirm?.SetResult(false);
                    _confirm = args;
                    _notices.Add($"[confirm] {args.Title}: {args.Message} (yes: {args.Accept} / no: {args.Cancel})");
                }
            });
        }

        public string LoadingTitle => (UserDialogs.Instance as UserDialogs)?.LoadingTitle;

        public static Page CurrentPage
        {
            get
            {
                var main = Application.Current.MainPage;
                return OnView(main.Navigation.ModalStack.LastOrDefault() ?? main);
            }
        }

        private static Page OnView(Page page)
        {
            switch (page)
            {
                case MasterDetailPage md: return OnView(md.IsPresented ? md.Master : md.Detail);
                case NavigationPage np: return OnView(np.CurrentPage);
                default: return page;
            }
        }

        /// <summary>Runs one typed command and answers the screen after it.</summary>
        public string Do(string line)
        {
            string error = null;
            _host.Loop.Work(() => error = Run(line.Trim()));
            _host.RunUntilIdle();
            return (error == null ? "" : $"! {error}\n") + Render();
        }

        private string Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return null;
            var arg = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 2 ? parts[2] : "";
            var main = Application.Current.MainPage;
            switch (parts[0])
            {
                case "type":
                    switch (Find(arg))
                    {
                        case InputView input: input.Text = rest; return null;
                        case Norrilin.Core.Controls.AutocompleteView auto: auto.Text = rest; return null;
                        default: return $"no entry {arg}";
                    }
                case "pick":
                    if (!(Find(arg) is Picker picker)) return $"no picker {arg}";
                    picker.SelectedIndex = int.Parse(rest);
                    return null;
                case "press":
                    var found = Find(arg) ?? Find((arg + " " + rest).Trim());
                    var button = found as Button ?? (found?.Parent as Layout)?.Children.OfType<Button>().FirstOrDefault();
                    if (button == null) return $"no button {arg}";
                    if (!Enabled(button)) return $"{arg} is disabled";
                    // As a touch does: pressed, released, then clicked.
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return null;
                case "toggle":
                    if (!(Find(arg) is Switch toggle)) return $"no switch {arg}";
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case "tap":
                    var view = (Find(arg) ?? Find((arg + " " + rest).Trim())) as View;
                    var tap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap == null) return $"nothing to tap at {arg}";
                    tap.SendTapped(view);
                    return null;
                case "item":
                    var list = Find(arg) as ListView ?? (Find(arg) as Layout)?.Children.OfType<ListView>().FirstOrDefault();
                    var index = int.Parse(rest);
                    if (list == null) return $"no list {arg}";
                    if (!list.TemplatedItems[index].IsEnabled) return $"{arg} {index} is disabled";
                    list.NotifyRowTapped(index, list.TemplatedItems[index]);
                    return null;
                case "link":
                    if (!(Find(arg) is WebView web)) return $"no web view {arg}";
                    var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, rest);
                    ((IWebViewController)web).SendNavigating(navigating);
                    return null;
                case "back":
                    var modal = main.Navigation.ModalStack.LastOrDefault();
                    if (modal != null)
                    {
                        if (!modal.SendBackButtonPressed())
                            main.Navigation.PopModalAsync();
                    }
                    else
                    {
                        main.SendBackButtonPressed();
                    }
                    return null;
                case "menu":
                    if (!(main is MasterDetailPage menuPage)) return "no side menu here";
                    menuPage.IsPresented = true;
                    return null;
                case "yes":
                case "no":
                    if (_confirm == null) return "nothing to answer";
                    var confirm = _confirm;
                    _confirm = null;
                    confirm.SetResult(parts[0] == "yes");
                    return null;
                case "offline":
                case "online":
                    ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(parts[0] == "online");
                    return null;
                default:
                    return $"unknown command {parts[0]}";
            }
        }

        public string Render()
        {
            var page = CurrentPage;
            var text = new StringBuilder();
            text.AppendLine($"== {page.Title} ==");
            if (LoadingTitle != null)
                text.AppendLine($"[loading] {LoadingTitle}");
            foreach (var notice in _notices)
                text.AppendLine(notice);
            _notices.Clear();
            foreach (var uri in _host.Platform.OpenedUris.Skip(_openedShown))
                text.AppendLine($"[opened] {uri}");
            _openedShown = _host.Platform.OpenedUris.Count;
            foreach (var item in Elements())
            {
                var line = Describe(item.Element, item.Name);
                if (line != null)
                    text.AppendLine(line);
            }
            return text.ToString();
        }

        private Element Find(string name)
        {
            var elements = Elements().Where(e => e.Element != null).ToList();
            return (elements.FirstOrDefault(e => e.Name == name)
                ?? elements.FirstOrDefault(e => (e.Element as Label)?.Text == name || (e.Element as Button)?.Text == name))?.Element;
        }

        private class Item
        {
            public Element Element;
            public string Name;
        }

        private IEnumerable<Item> Elements()
        {
            var page = CurrentPage;
            var names = new Dictionary<Element, string>();
            return Walk(page, names, null);
        }

        private IEnumerable<Item> Walk(Element element, Dictionary<Element, string> names, int? row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            if (element.GetType().Assembly != typeof(Element).Assembly)
                CollectNames(element, names);

            yield return new Item { Element = element, Name = NameOf(element, names, row) };

            if (element is ListView list)
            {
                var count = (list.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
                for (var i = 0; i < count; i++)
                {
                    yield return new Item { Element = null, Name = $"  [{i}]{(list.TemplatedItems[i].IsEnabled ? "" : " (disabled)")}" };
                    foreach (var child in Walk(list.TemplatedItems[i], names, i))
                        yield return child;
                }
                yield break;
            }
            // A layout filled from BindableLayout.ItemsSource is a list too: its children are rows.
            if (element is Layout<View> rows && BindableLayout.GetItemsSource(rows) != null)
            {
                var children = rows.Children.ToList();
                for (var i = 0; i < children.Count; i++)
                {
                    yield return new Item { Element = null, Name = $"  [{i}]" };
                    foreach (var child in Walk(children[i], names, i))
                        yield return child;
                }
                yield break;
            }
            if (element is ViewCell cell)
            {
                foreach (var child in Walk(cell.View, names, row))
                    yield return child;
                yield break;
            }
            if (element is Page && !(element is ContentPage))
                yield break;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var item in Walk(child, names, row))
                    yield return item;
        }

        private static void CollectNames(Element root, Dictionary<Element, string> names)
        {
            for (var type = root.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (field.GetValue(root) is Element named && named != root && !names.ContainsKey(named))
                        names[named] = field.Name;
        }

        private static readonly MethodInfo GetContext = typeof(BindableObject).GetMethod("GetContext", BindingFlags.Instance | BindingFlags.NonPublic);

        private static string NameOf(Element element, Dictionary<Element, string> names, int? row)
        {
            string name = null;
            if (element == null)
                return null;
            if (!names.TryGetValue(element, out name))
            {
                var property = MainProperty(element);
                var context = property == null ? null : GetContext.Invoke(element, new object[] { property });
                var binding = context?.GetType().GetField("Binding")?.GetValue(context) as Binding;
                name = binding?.Path?.Replace(".Value", "");
            }
            return name == null || row == null ? name : $"{name}[{row}]";
        }

        private static BindableProperty MainProperty(Element element)
        {
            switch (element)
            {
                case Entry _: return Entry.TextProperty;
                case Editor _: return Editor.TextProperty;
                case Picker _: return Picker.SelectedItemProperty;
                case Switch _: return Switch.IsToggledProperty;
                case Button _: return Button.CommandProperty;
                case ListView _: return ListView.ItemsSourceProperty;
                case Label _: return Label.TextProperty;
                case WebView _: return WebView.SourceProperty;
                case Norrilin.Core.Controls.AutocompleteView _: return Norrilin.Core.Controls.AutocompleteView.TextProperty;
                default: return null;
            }
        }

        private static string Describe(Element element, string name)
        {
            var label = name == null ? "" : " " + name;
            switch (element)
            {
                case null: return name;
                case Label l:
                    var text = l.FormattedText?.ToString() ?? l.Text;
                    if (string.IsNullOrWhiteSpace(text)) return null;
                    return $"label{label}{(Effects.IsUnderlined(l) ? " (underlined)" : "")}: {text}";
                case Entry e: return $"entry{label}: {(string.IsNullOrEmpty(e.Text) ? $"({e.Placeholder})" : e.Text)}";
                case Editor ed: return $"editor{label}: {(string.IsNullOrEmpty(ed.Text) ? $"({ed.Placeholder})" : ed.Text)}";
                case Picker p:
                    var items = p.Items.Select((x, i) => $"{i}:{x}");
                    return $"picker{label}: [{string.Join(" | ", items)}] selected: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")}{(p.IsEnabled ? "" : " (disabled)")}";
                case Switch s: return $"switch{label}: {(s.IsToggled ? "on" : "off")}";
                case Button b: return $"button{label}: {b.Text}{(Enabled(b) ? "" : " (disabled)")}";
                case ListView _: return $"list{label}:";
                case Norrilin.Core.Controls.DocumentViewer d: return $"document{label}: {d.Uri}";
                case WebView w: return $"web{label}: {WebText(w.Source)}";
                case TextCell t: return $"text{label}: {t.Text}";
                default: return null;
            }
        }

        /// <summary>A view is usable only when it and every layout around it are enabled.</summary>
        private static bool Enabled(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && !visual.IsEnabled)
                    return false;
            return true;
        }

        private static string WebText(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url: return url.Url;
                case HtmlWebViewSource html:
                    var links = Regex.Matches(html.Html ?? "", "(?:href|src)=[\"']([^\"']+)[\"']", RegexOptions.IgnoreCase)
                        .Cast<Match>().Select(m => "\n  link: " + System.Net.WebUtility.HtmlDecode(m.Groups[1].Value));
                    var body = Regex.Replace(html.Html ?? "", "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    body = Regex.Replace(Regex.Replace(body, "<[^>]+>", " "), "\\s+", " ").Trim();
                    return System.Net.WebUtility.HtmlDecode(body) + string.Concat(links);
                default: return "";
            }
        }
    }
}

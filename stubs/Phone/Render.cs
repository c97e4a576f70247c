// Phone stand-in: what the phone's screen shows, as text: the page in front (title, tabs, toolbar,
// and every visible element in tree order), each actionable thing numbered, the lines the phone
// added since the last action (toasts, opened addresses, errors) and the dialog on top.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace PhoneStandIn;

// A line on the screen; actionable when it has a Target (then it has a Number).
public sealed class Spot
{
    public int Number { get; set; }
    public string Shown { get; init; }
    public object Target { get; init; }
    internal int Depth, Index;
    internal ListView List;
    internal string Href;
}

public sealed partial class Screen
{
    private static Spot L(int depth, string text, object target = null) => new() { Depth = depth, Shown = text, Target = target };

    // Draws the screen (does not wait for the app; Do does).
    public string Render()
    {
        var text = new StringBuilder();
        text.AppendLine(new string('-', 64));
        lock (_messages)
        {
            foreach (var message in _messages)
                text.AppendLine(message);
            _shownMessages = _messages.Count;
        }

        var chain = _chain.Count > 0 ? _chain : Chain();
        var front = chain.LastOrDefault();
        var lines = new List<Spot>();
        var modals = App?.MainPage?.Navigation.ModalStack.Count ?? 0;
        var title = Enumerable.Reverse(chain).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
        var canGoBack = chain.OfType<NavigationPage>().Any(n => n.Navigation.NavigationStack.Count > 1) || modals > 0;
        text.AppendLine($"== {Clean(title)} =={(modals > 0 ? $"  (modal {modals})" : "")}{(canGoBack ? "  (b: back)" : "")}");
        _tabs = chain.OfType<TabbedPage>().FirstOrDefault();
        if (_tabs != null)
            text.AppendLine("tabs: " + string.Join(" | ", _tabs.Children.Select((p, i) => $"{i + 1} {Clean(p.Title)}{(p == _tabs.CurrentPage ? "*" : "")}")));
        foreach (var item in chain.SelectMany(p => p.ToolbarItems))
            lines.Add(L(0, "toolbar: " + Clean(item.Text) + (item.IconImageSource is FileImageSource icon ? $" ({icon.File})" : ""), item));
        _refreshable = new List<ListView>();
        if (front != null)
            Walk(front, 0, lines);

        _actions = new List<Spot>();
        foreach (var line in lines)
        {
            text.Append(new string(' ', 2 * line.Depth));
            if (line.Target != null)
            {
                _actions.Add(line);
                text.Append($"[{line.Number = _actions.Count}] ");
            }

            text.AppendLine(line.Shown);
        }

        var dialog = Dialogs.Current;
        if (dialog != null)
            text.AppendLine(dialog.ToString());
        return Text = text.ToString();
    }

    // The visible views of the page in front, in tree order.
    private IEnumerable<Element> FrontViews()
    {
        var front = Chain().LastOrDefault();
        return front == null ? Enumerable.Empty<Element>() : Descendants(front);
    }

    private static IEnumerable<Element> Descendants(Element element)
    {
        if (element == null || element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        foreach (var child in Children(element))
        foreach (var descendant in Descendants(child))
            yield return descendant;
    }

    /// <summary>
    /// A scroll view's whole content is walked, so nothing is cut off by screen size or scroll
    /// position as it is on a phone.
    /// </summary>
    private static IEnumerable<Element> Children(Element element) => element switch
    {
        ContentPage page => new[] { page.Content },
        ContentView view => new[] { view.Content },
        ScrollView scroll => new[] { scroll.Content },
        ListView or Page => Array.Empty<Element>(),
        _ => ((IElementController)element).LogicalChildren,
    };

    private void Walk(Element element, int depth, List<Spot> lines)
    {
        if (element == null || element is VisualElement { IsVisible: false })
            return;
        void Add(string text, object target = null) => lines.Add(L(depth, text, target));
        var tappable = element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? element : null;
        switch (element)
        {
            case Label label:
                var shown = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                if (!string.IsNullOrWhiteSpace(shown) || tappable != null)
                    Add((tappable != null ? "tap: " : "") + Clean(shown), tappable);
                return;
            case Xamarin.Forms.Entry entry:
                Add($"entry \"{Clean(entry.Placeholder)}\": {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : Clean(entry.Text))}", entry);
                return;
            case Editor editor:
                Add($"editor \"{Clean(editor.Placeholder)}\": {Clean(editor.Text)}", editor);
                return;
            case SearchBar search:
                Add($"search \"{Clean(search.Placeholder)}\": {Clean(search.Text)}", search);
                return;
            case Picker picker:
                var items = string.Join(", ", picker.Items.Select((s, i) => $"{i}={Clean(s)}"));
                Add($"picker \"{Clean(picker.Title)}\": {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? Clean(picker.Items[picker.SelectedIndex]) : "-")}  ({items})", picker);
                return;
            case DatePicker date:
                // Always drawn as yyyy-MM-dd, while a phone's DatePicker shows the date in the
                // pattern of its Format property.
                Add($"date: {date.Date:yyyy-MM-dd}", date);
                return;
            case Switch sw:
                Add($"switch: {(sw.IsToggled ? "on" : "off")}", sw);
                return;
            case Slider slider:
                Add($"slider: {slider.Value} ({slider.Minimum} to {slider.Maximum})", slider);
                return;
            case CheckBox box:
                Add($"check: {(box.IsChecked ? "[x]" : "[ ]")}", box);
                return;
            case Button button:
                Add($"button{(button.IsEnabled ? "" : " (disabled)")}: {Clean(button.Text)}", button);
                return;
            case Image image:
                Add($"{(tappable != null ? "tap: " : "")}image: {Source(image.Source)}", tappable);
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning)
                    Add("(busy...)");
                return;
            case Map map:
                var centre = map.VisibleRegion?.Center;
                // A phone draws the map tiles and markers. Here only the centre of the visible
                // region and each pin's label, address and position are listed, and the pins are
                // the only tappable part.
                Add("map: " + (centre == null ? "(no region)" : $"centre {centre}"));
                foreach (var pin in map.Pins)
                    lines.Add(L(depth + 1, $"pin: {Clean(pin.Label)} - {Clean(pin.Address)} ({pin.Position})", pin));
                return;
            case WebView web:
                var state = _web.Get(web);
                // Only the address, any load error and the page's links are shown here, while a
                // phone's WebView draws the page itself.
                Add("web: " + (state.Url ?? "(nothing loaded)") + (state.Error != null ? "  error: " + state.Error : ""));
                foreach (var (linkText, href) in state.Links)
                    lines.Add(new Spot { Depth = depth + 1, Shown = $"link: {Clean(linkText)} -> {href}", Target = web, Href = href });
                return;
            case ListView list:
                WalkList(list, depth, lines);
                return;
        }

        if (tappable != null)
        {
            var inner = new List<Spot>();
            foreach (var child in Children(element))
                Walk(child, depth + 1, inner);
            Add("tap: " + Summary(inner), tappable);
            lines.AddRange(inner.Where(l => l.Target != null));
            return;
        }

        foreach (var child in Children(element))
            Walk(child, depth, lines);
    }

    private void WalkList(ListView list, int depth, List<Spot> lines)
    {
        var pull = "";
        if (list.IsPullToRefreshEnabled && list.IsEnabled)
        {
            _refreshable.Add(list);
            pull = $"  (pull to refresh: r {_refreshable.Count})";
        }

        lines.Add(L(depth, $"list{(list.IsRefreshing ? " (refreshing)" : "")}:{pull}"));
        if (list.Header is View header)
            Walk(header, depth + 1, lines);
        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        // Every row is listed, however many there are, while a phone's ListView shows only the
        // rows that fit on the screen and the user scrolls to the rest.
        for (var i = 0; i < cells.Count; i++)
        {
            var cell = cells[i];
            var inner = new List<Spot>();
            if (cell is ViewCell viewCell)
                Walk(viewCell.View, depth + 2, inner);
            else if (cell is TextCell textCell)
                inner.Add(L(0, Clean(textCell.Text) + (string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + Clean(textCell.Detail))));
            lines.Add(new Spot { Depth = depth + 1, Shown = $"row {i}: {Summary(inner)}", Target = cell, List = list, Index = i });
            lines.AddRange(inner.Where(l => l.Target != null));
        }

        if (cells.Count == 0)
            lines.Add(L(depth + 1, "(no rows)"));
        if (list.Footer is View footer)
            Walk(footer, depth + 1, lines);
    }

    private static string Summary(IEnumerable<Spot> lines)
    {
        var text = string.Join(" | ", lines.Where(l => l.Target == null).Select(l => l.Shown));
        return text.Length > 160 ? text.Substring(0, 157) + "..." : text;
    }

    private static string Source(ImageSource source) => source switch
    {
        null => "(none)",
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString(),
        FontImageSource font => "glyph " + Clean(font.Glyph),
        StreamImageSource stream => FindString(stream.Stream?.Target, 0) is string id ? "resource " + id : "stream",
        _ => source.GetType().Name,
    };

    // ImageSource.FromResource keeps the resource id only in its closure: look it up.
    private static string FindString(object target, int depth)
    {
        foreach (var field in depth > 3 || target == null ? [] : target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
        {
            var value = field.GetValue(target);
            if (value is string s && field.Name.Contains("resource"))
                return s;
            if ((value is Delegate d ? FindString(d.Target, depth + 1) : field.FieldType.Name.Contains("DisplayClass") ? FindString(value, depth + 1) : null) is string inner)
                return inner;
        }

        return null;
    }

    // One line of text; icon-font glyphs (private use characters) shown as '#'.
    private static string Clean(string text) =>
        text == null ? "" : new string(text.Replace("\r", "").Replace("\n", " / ").Select(c => c >= '\uE000' && c <= '\uF8FF' ? '#' : c).ToArray());
}

// Stands in for a phone's screen and touch input: the current page as numbered text lines, and what the renderers
// do when a user taps, types, picks, checks or goes back. Used by stubs/Host's command loop and by the tests.
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Headless;

public sealed class Screen(HeadlessPlatform platform, Application app)
{
    /// One line of the screen: what it shows, what `tap`/`type` match by name, and the element behind it.
    public sealed record Line(string Text, string Name, Element Element, int Indent);

    /// A command that does not fit the screen (no such line, not a text field...): the user is told, nothing changes.
    public sealed class Miss(string message) : Exception(message);

    readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new();
    readonly ConditionalWeakTable<WebView, WebPage> _webPages = new();
    sealed record WebPage(string Source, string Url, string Text);
    static readonly HttpClient s_browser = new(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };

    /// The page a user sees: the top modal, else MainPage, down through navigation, flyout and tabbed pages.
    public Page Page => Leaf(app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage);

    static Page Leaf(Page p) => p switch
    {
        NavigationPage n => Leaf(n.CurrentPage),
        FlyoutPage f => f.IsPresented ? Leaf(f.Flyout) : Leaf(f.Detail),
        TabbedPage t => Leaf(t.CurrentPage),
        CarouselPage c => c.CurrentPage,
        _ => p,
    };

    /// The screen as text: a title line, then the numbered lines.
    public string Show()
    {
        var page = Page;
        var lines = Lines();
        var text = new System.Text.StringBuilder($"== {page?.GetType().Name}: {page?.Title} ==\n");
        for (var i = 0; i < lines.Count; i++)
            text.Append($"{i + 1,3} {new string(' ', 2 * lines[i].Indent)}{lines[i].Text}\n");
        return text.ToString();
    }

    public List<Line> Lines()
    {
        var lines = new List<Line>();
        var top = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
        for (var p = top; p != null && p != Page;)
        {
            if (p is FlyoutPage f && !f.IsPresented) lines.Add(new Line("[ menu ]", "menu", f, 0));
            if (p is TabbedPage t)
                foreach (var tab in t.Children)
                    lines.Add(new Line($"Tab {(tab == t.CurrentPage ? "*" : " ")} {tab.Title}", tab.Title, tab, 0));
            p = p switch { NavigationPage n => n.CurrentPage, FlyoutPage f2 => f2.IsPresented ? f2.Flyout : f2.Detail, MultiPage<Page> m => m.CurrentPage, _ => null };
        }
        if (Page is { } page)
        {
            if (NavigationPage.GetTitleView(page) is { } titleView) Walk(titleView, lines, 0);
            foreach (var item in page.ToolbarItems) lines.Add(new Line($"[ {item.Text} ]", item.Text, item, 0));
            Walk(page, lines, 0);
        }
        return lines;
    }

    void Walk(Element e, List<Line> lines, int indent)
    {
        if (e is VisualElement { IsVisible: false }) return;
        void Add(string text, string name) =>
            lines.Add(new Line(e is VisualElement { IsEnabled: false } ? text + " (disabled)" : text, name, e, indent));
        switch (e)
        {
            case Label l:
                var text = Transform(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text, l.TextTransform);
                if (!string.IsNullOrWhiteSpace(text)) Add(OneLine(text), text);
                return;
            case Button b: Add($"[ {Transform(b.Text, b.TextTransform)} ]", b.Text); return;
            case ImageButton ib: Add($"[ image {ImageName(ib.Source)} ]", ImageName(ib.Source)); return;
            case Image i when i.GestureRecognizers.Any() || i.Parent is Layout { GestureRecognizers.Count: > 0 }:
                Add($"(image {ImageName(i.Source)})", ImageName(i.Source)); return;
            case InputView input:
                var hint = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder;
                Add($"{input.GetType().Name} ({hint}): {OneLine(input.Text)}", hint);
                return;
            case Picker p: Add($"Picker ({p.Title}): {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")} [{p.Items.Count} items]", p.Title); return;
            case DatePicker d: Add($"Date: {d.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}", null); return;
            case Switch s: Add($"Switch: {(s.IsToggled ? "on" : "off")}", null); return;
            case CheckBox c: Add($"CheckBox [{(c.IsChecked ? "x" : " ")}]", null); return;
            case RadioButton r: Add($"({(r.IsChecked ? "o" : " ")}) {r.ContentAsString()}", r.ContentAsString()); return;
            case WebView w:
                Add($"WebView: {(_webPages.TryGetValue(w, out var web) ? web.Url : (w.Source as UrlWebViewSource)?.Url)}", null);
                var body = web?.Text ?? (w.Source as HtmlWebViewSource)?.Html;
                if (!string.IsNullOrWhiteSpace(body)) lines.Add(new Line("  " + OneLine(PlainText(body)), null, w, indent));
                return;
            case ListView lv:
                if (lv.Header is View header) Walk(header, lines, indent);
                var cells = lv.TemplatedItems;
                for (var k = 0; k < cells.Count; k++) Item(cells[k], lines, indent + 1);
                if (lv.Footer is View footer) Walk(footer, lines, indent);
                return;
            case ItemsView iv:
                // Every item gets its view at once and keeps it, cached per item by equality. A
                // phone's CollectionView creates views only for the items scrolled into sight.
                var views = _itemViews.GetOrCreateValue(iv);
                var items = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                if (items.Count == 0 && iv.EmptyView is string empty) lines.Add(new Line(empty, empty, iv, indent));
                foreach (var item in items)
                {
                    if (item == null) continue;
                    if (!views.TryGetValue(item, out var view))
                    {
                        var template = iv.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, iv) : iv.ItemTemplate;
                        view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
                        view.BindingContext = item;
                        view.Parent = iv;
                        views[item] = view;
                    }
                    Item(view, lines, indent + 1);
                }
                return;
        }
        foreach (var child in ((IElementController)e).LogicalChildren) Walk(child, lines, indent);
    }

    /// A list/carousel item: its own lines, or one line for the whole item when it shows none.
    void Item(Element item, List<Line> lines, int indent)
    {
        var before = lines.Count;
        switch (item)
        {
            case ViewCell vc when vc.View != null: Walk(vc.View, lines, indent); break;
            case TextCell tc: lines.Add(new Line($"{tc.Text} {tc.Detail}".Trim(), tc.Text, tc, indent)); break;
            case Cell: break;
            default: Walk(item, lines, indent); break;
        }
        if (lines.Count == before) lines.Add(new Line($"(item {item.BindingContext})", null, item, indent));
        else lines[before] = lines[before] with { Text = "- " + lines[before].Text };
    }

    // ---- commands ----

    /// N (a line number), a name (x:Name, AutomationId, placeholder, title) or the text on the line.
    /// Among several lines that match, the first whose element is of the kind the command works on.
    public Line Find(string target, Func<Element, bool> prefer = null)
    {
        var lines = Lines();
        if (int.TryParse(target, out var n) && n >= 1 && n <= lines.Count) return lines[n - 1];
        bool Is(string s) => string.Equals(s?.Trim(), target, StringComparison.OrdinalIgnoreCase);
        var found = lines.Where(l => Is(l.Element.StyleId) || Is(l.Element.AutomationId) || Is(l.Name)).ToList();
        if (found.Count == 0) found = lines.Where(l => l.Text.Contains(target, StringComparison.OrdinalIgnoreCase)).ToList();
        return found.FirstOrDefault(l => prefer?.Invoke(l.Element) == true) ?? found.FirstOrDefault()
            ?? throw new Miss($"no line '{target}' on this screen");
    }

    /// What a tap does on a phone: a button's click (Command, Clicked), else the tap gestures of the element or
    /// its nearest ancestor that has some (Command, Tapped), else the list item's tap/selection.
    public void Tap(string target)
    {
        // A tap on a disabled element raises Miss, so the user is told, where a phone would simply
        // ignore the touch.
        var e = Find(target, el => el is Button or ImageButton).Element;
        if (e is VisualElement { IsEnabled: false }) throw new Miss("that is disabled");
        switch (e)
        {
            case Button b: b.SendClicked(); return;
            case ImageButton ib: ib.SendClicked(); return;
            case CheckBox or Switch or RadioButton: Check(e); return;
            // Tapping a SearchBar here runs its search at once, instead of focusing it and opening
            // the keyboard as a phone does.
            case SearchBar sb: sb.OnSearchButtonPressed(); return;
            case InputView or Picker or DatePicker: Focus((VisualElement)e); return;
            case ToolbarItem item: ((IMenuItemController)item).Activate(); return;
            case FlyoutPage f: f.IsPresented = true; return;
            case Page tab when tab.Parent is TabbedPage t: t.CurrentPage = tab; return;
        }
        for (var el = e; el != null && el is not Xamarin.Forms.Page; el = el.Parent)
        {
            if (el is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
            {
                // Every TapGestureRecognizer on the element fires once, whatever its
                // NumberOfTapsRequired, so a double-tap gesture also fires on this single tap,
                // unlike on a phone.
                foreach (var tap in taps) tap.SendTapped(v);
                return;
            }
            if (el is Cell cell && cell.Parent is ListView lv)
            {
                lv.NotifyRowTapped(lv.TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
                return;
            }
            if (el.Parent is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None)
            {
                if (sv.SelectionMode == SelectionMode.Single) sv.SelectedItem = el.BindingContext;
                else if (!sv.SelectedItems.Remove(el.BindingContext)) sv.SelectedItems.Add(el.BindingContext);
                return;
            }
        }
        platform.Print("(nothing happens on that tap)");
    }

    /// Focuses a text field and sets its text, as a keyboard would (MaxLength and read-only kept).
    public void Type(string target, string text)
    {
        if (Find(target, el => el is InputView).Element is not InputView input) throw new Miss("not a text field");
        if (input.IsReadOnly || !input.IsEnabled) throw new Miss("that field takes no typing");
        Focus(input);
        // The whole text replaces the field's text in one assignment. TextChanged therefore fires
        // once, not once per keystroke as with a real keyboard, and any earlier text is not kept.
        input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
    }

    /// Selects the picker item whose text is ITEM (or, failing that, contains it).
    public void Pick(string target, string item)
    {
        if (Find(target, el => el is Picker).Element is not Picker p) throw new Miss("not a picker");
        var i = p.Items.ToList().FindIndex(s => string.Equals(s, item, StringComparison.OrdinalIgnoreCase));
        if (i < 0) i = p.Items.ToList().FindIndex(s => s?.Contains(item, StringComparison.OrdinalIgnoreCase) == true);
        if (i < 0) throw new Miss($"no item '{item}' in: {string.Join(" | ", p.Items)}");
        p.SelectedIndex = i;
    }

    /// Sets a DatePicker to dd/MM/yyyy, within its MinimumDate and MaximumDate as the date dialog allows.
    public void Date(string target, string date)
    {
        if (Find(target, el => el is DatePicker).Element is not DatePicker d) throw new Miss("not a date field");
        if (!DateTime.TryParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var value))
            throw new Miss("dates are dd/MM/yyyy");
        if (value < d.MinimumDate.Date || value > d.MaximumDate.Date) throw new Miss("that date cannot be picked here");
        d.Date = value;
    }

    /// Toggles a CheckBox or Switch; selects a RadioButton.
    public void Check(string target) => Check(Find(target, el => el is CheckBox or Switch or RadioButton).Element);

    void Check(Element e)
    {
        switch (e)
        {
            case CheckBox c: c.IsChecked = !c.IsChecked; break;
            case Switch s: s.IsToggled = !s.IsToggled; break;
            case RadioButton r: r.IsChecked = true; break;
            default: throw new Miss("not a check box, switch or radio button");
        }
    }

    /// The phone's back button: the top modal or page handles it first; a modal nobody handles is popped.
    public void Back()
    {
        var modal = app.MainPage.Navigation.ModalStack.LastOrDefault();
        if ((modal ?? app.MainPage).SendBackButtonPressed()) return;
        // A modal page that nobody handles is popped without awaiting it. With no modal, the back
        // press only prints a line, where a phone would leave the app.
        if (modal != null) _ = app.MainPage.Navigation.PopModalAsync();
        else platform.Print("(back leaves the app)");
    }

    VisualElement _focused;

    void Focus(VisualElement e)
    {
        if (_focused == e && e.IsFocused) return;
        _focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        _focused = e;
        e.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
    }

    /// Loads each shown WebView's URL as a browser does: Navigating before each address (the app may cancel),
    /// redirects and meta refreshes followed, Navigated after each page. Returns true when it loaded something.
    public bool LoadWebViews()
    {
        var loaded = false;
        foreach (var w in Lines().Select(l => l.Element).OfType<WebView>().Distinct().ToList())
        {
            if (w.Source is not UrlWebViewSource { Url: { } url } source) continue;
            if (_webPages.TryGetValue(w, out var done) && done.Source == url) continue;
            loaded = true;
            _webPages.AddOrUpdate(w, new WebPage(url, url, null));
            // Pages are fetched as plain HTTP GETs and no JavaScript runs, unlike in a phone's
            // WebView. Only HTTP redirects and meta refreshes are followed, up to 10 hops.
            for (var hops = 0; url != null && hops < 10; hops++)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                w.SendNavigating(navigating);
                if (navigating.Cancel) break;
                string next = null, text;
                var redirect = false;
                var result = WebNavigationResult.Success;
                try
                {
                    using var response = s_browser.Send(new HttpRequestMessage(HttpMethod.Get, url));
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    redirect = (int)response.StatusCode is >= 300 and < 400 && response.Headers.Location != null;
                    if (redirect)
                        next = new Uri(new Uri(url), response.Headers.Location).ToString();
                    else if (Regex.Match(text, "<meta[^>]+http-equiv=[\"']?refresh[^>]+url=([^\"'>]+)", RegexOptions.IgnoreCase) is { Success: true } refresh)
                        next = new Uri(new Uri(url), WebUtility.HtmlDecode(refresh.Groups[1].Value.Trim())).ToString();
                    if (!response.IsSuccessStatusCode && !redirect) result = WebNavigationResult.Failure;
                }
                catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or UriFormatException)
                {
                    text = $"(the page could not be loaded: {ex.Message})";
                    result = WebNavigationResult.Failure;
                }
                _webPages.AddOrUpdate(w, new WebPage(source.Url, url, text));
                if (!redirect)
                    w.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
                url = next;
            }
        }
        return loaded;
    }

    static string Transform(string text, TextTransform transform) => transform switch
    {
        TextTransform.Uppercase => text?.ToUpperInvariant(),
        TextTransform.Lowercase => text?.ToLowerInvariant(),
        _ => text,
    };

    static string OneLine(string s) => Regex.Replace(s ?? "", @"\s*\n\s*", " / ").Trim();

    static string PlainText(string html) =>
        Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]+>", " ")), @"\s+", " ").Trim();

    static string ImageName(ImageSource source) => source switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        _ => source?.GetType().Name,
    };
}

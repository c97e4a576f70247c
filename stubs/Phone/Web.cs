// Phone stand-in: what a phone's WebView does. It loads the address of an http(s) source with
// HttpClient, raises Navigating before and Navigated after each load, keeps the page's links so
// the text screen can list them, and follows a tapped link the same way.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace PhoneStandIn;

internal sealed class WebPages
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    private static readonly Regex Anchor = new(@"<a\s[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex Tag = new("<[^>]+>");
    private readonly ConditionalWeakTable<WebView, State> _states = new();
    private readonly MainThread _main;
    private readonly Action<string> _show;

    public WebPages(MainThread main, Action<string> show)
    {
        _main = main;
        _show = show;
    }

    public sealed class State
    {
        public WebViewSource Source;
        public string SourceUrl;
        public string Url;
        public string Error;
        public List<(string Text, string Href)> Links = new();
    }

    public State Get(WebView view) => _states.GetOrCreateValue(view);

    // Loads the sources that changed since the last look; true if a load started.
    public bool Check(IEnumerable<WebView> views)
    {
        var started = false;
        foreach (var view in views)
        {
            var state = Get(view);
            var url = (view.Source as UrlWebViewSource)?.Url;
            if (ReferenceEquals(state.Source, view.Source) && state.SourceUrl == url)
                continue;
            state.Source = view.Source;
            state.SourceUrl = url;
            if (view.Source is HtmlWebViewSource html)
            {
                state.Url = html.BaseUrl ?? "(html)";
                state.Links = Links(html.Html ?? "", html.BaseUrl);
            }
            else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                Navigate(view, url, view.Source);
                started = true;
            }
            else
            {
                // Addresses other than http(s) are only recorded here: nothing is loaded and
                // neither Navigating nor Navigated is raised, unlike a phone's WebView, which
                // loads such addresses as file: ones too.
                state.Url = url;
                state.Links = new();
            }
        }

        return started;
    }

    // Raises Navigating; unless cancelled, loads the page and raises Navigated.
    public async void Navigate(WebView view, string url, WebViewSource source)
    {
        _main.BusyStarted();
        try
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            view.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                _show("[web] cancelled " + url);
                return;
            }

            var state = Get(view);
            state.Url = url;
            state.Error = null;
            state.Links = new();
            var result = WebNavigationResult.Success;
            try
            {
                // The page is only fetched as text, with a 15 s timeout. No script runs, nothing
                // is drawn and none of the page's images or other resources are loaded, unlike in
                // a phone's WebView.
                using var response = await Http.GetAsync(url);
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}");
                state.Links = Links(text, url);
            }
            catch (Exception e)
            {
                state.Error = e.GetType().Name + ": " + e.Message;
                _show("[web] " + url + ": " + state.Error);
                result = WebNavigationResult.Failure;
            }

            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }
        catch (Exception e)
        {
            _show("[error] " + MainThread.Describe(e));
        }
        finally
        {
            _main.BusyEnded();
        }
    }

    private static List<(string, string)> Links(string html, string pageUrl)
    {
        var links = new List<(string, string)>();
        foreach (Match match in Anchor.Matches(html))
        {
            var href = WebUtility.HtmlDecode(match.Groups[1].Value).Trim();
            if (href.Length == 0 || href.StartsWith("#") || href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                continue;
            if (pageUrl != null && Uri.TryCreate(pageUrl, UriKind.Absolute, out var baseUri) && Uri.TryCreate(baseUri, href, out var full))
                href = full.ToString();
            var text = WebUtility.HtmlDecode(Tag.Replace(match.Groups[2].Value, " ")).Trim();
            links.Add((Regex.Replace(text, @"\s+", " "), href));
        }

        return links;
    }
}

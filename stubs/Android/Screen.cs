// Stand-in for the Android renderers (Xamarin.Forms.Platform.Android): the phone's screen, as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        private static readonly object s_gate = new object();
        private static readonly object s_subscriber = new object();
        private static readonly List<AlertArguments> s_alerts = new List<AlertArguments>();
        private static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> s_itemViews =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private static Application s_app;
        private static List<Target> s_targets = new List<Target>();

        static Screen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(s_subscriber, Page.AlertSignalName, (page, alert) =>
            {
                lock (s_gate) s_alerts.Add(alert);
            });
        }

        /// <summary>Layers shown above the pages (the popup stack), bottom first; set by Popup.Init.</summary>
        public static Func<IEnumerable<Page>> Overlays { get; set; }

        /// <summary>What the phone shows now; numbers the topmost layer's elements for Tap, Type and Swipe.</summary>
        public static string Render() => OnMain(() =>
        {
            // Nothing is measured or laid out. The text follows the logical tree, not positions on
            // a screen, so overlapping or clipped views still appear in it.
            var printer = Retry(Print);
            s_targets = printer.Targets;
            return printer.ToString();
        });

        /// <summary>Taps element n of the last Render (button, tap gesture, span, switch, check box, alert button).</summary>
        public static void Tap(int n) => Act(n, "tapped", t => t.Tap);

        /// <summary>Types text into entry n of the last Render (replaces its text).</summary>
        public static void Type(int n, string text) => Act(n, "typed into", t => t.Type == null ? null : () => t.Type(text ?? ""));

        /// <summary>Swipes carousel n of the last Render to its next item.</summary>
        public static void Swipe(int n) => Act(n, "swiped", t => t.Swipe);

        /// <summary>The application whose pages are shown from now on (FormsAppCompatActivity.LoadApplication).</summary>
        internal static void Show(Application application)
        {
            if (s_app != null)
            {
                s_app.DescendantAdded -= OnDescendantAdded;
            }
            lock (s_gate) s_alerts.Clear();
            s_targets = new List<Target>();
            s_app = application;
            application.DescendantAdded += OnDescendantAdded;
            foreach (var page in application.Descendants().OfType<Page>())
            {
                page.IsPlatformEnabled = true;
            }
        }

        /// <summary>As a renderer does when it attaches a page: DisplayAlert and the like now reach the screen.</summary>
        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is Page page)
            {
                page.IsPlatformEnabled = true;
            }
        }

        private static T OnMain<T>(Func<T> func)
        {
            var looper = global::Android.OS.Looper.MainLooper;
            return looper == null || looper.IsCurrentThread ? func() : looper.Send(func);
        }

        private static void Act(int n, string verb, Func<Target, Action> pick) => OnMain<object>(() =>
        {
            if (s_targets.Count == 0)
            {
                Render();
            }
            if (n < 1 || n > s_targets.Count)
            {
                throw new InvalidOperationException($"There is no [{n}] on the screen.");
            }
            var target = s_targets[n - 1];
            if (!Retry(Print).Targets.Any(t => t.Key == target.Key && t.Kind == target.Kind))
            {
                throw new InvalidOperationException($"[{n}] is no longer on the screen; look again.");
            }
            var action = pick(target) ?? throw new InvalidOperationException($"[{n}] ({target.Kind}) cannot be {verb}.");
            action();
            return null;
        });

        /// <summary>A BLE thread may change a collection while it is read: read again.</summary>
        private static T Retry<T>(Func<T> func)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return func();
                }
                catch (Exception e) when (attempt < 50 && (e is InvalidOperationException || e is ArgumentException || e is IndexOutOfRangeException))
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
        }

        private static Printer Print()
        {
            var printer = new Printer();
            var app = Application.Current;
            if (app?.MainPage == null)
            {
                printer.Line(0, "(no app is showing)");
                return printer;
            }
            var modals = app.MainPage.Navigation.ModalStack;
            var basePage = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            var overlay = Overlays?.Invoke()?.LastOrDefault();
            AlertArguments alert;
            lock (s_gate) alert = s_alerts.LastOrDefault();

            printer.Numbered = overlay == null && alert == null;
            PrintPage(printer, basePage, "");
            if (overlay != null)
            {
                printer.Numbered = alert == null;
                PrintPage(printer, overlay, "popup ");
            }
            if (alert != null)
            {
                printer.Numbered = true;
                printer.Line(0, "alert");
                printer.Line(1, alert.Title);
                printer.Line(1, alert.Message);
                if (alert.Accept != null)
                {
                    printer.Line(1, printer.Number(new Target(alert, "alert button") { Tap = () => Answer(alert, true) }) + alert.Accept);
                }
                printer.Line(1, printer.Number(new Target(alert.Result, "alert button") { Tap = () => Answer(alert, false) }) + alert.Cancel);
            }
            return printer;
        }

        private static void Answer(AlertArguments alert, bool result)
        {
            lock (s_gate) s_alerts.Remove(alert);
            alert.SetResult(result);
        }

        private static void PrintPage(Printer printer, Page page, string kind)
        {
            page.IsPlatformEnabled = true;
            printer.Line(0, kind + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
            Children(printer, page, 1);
        }

        private static void Children(Printer printer, Element element, int depth)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(printer, child, depth);
            }
        }

        private static void Walk(Printer printer, Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var taps = element is View view && !(element is Button) && !(element is ImageButton)
                ? view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()
                : new List<TapGestureRecognizer>();
            if (taps.Count > 0)
            {
                var target = new Target(element, "tap area") { Tap = () => SendTapped(taps, (View)element) };
                if (element is Label tappedLabel)
                {
                    printer.Line(depth, printer.Number(target) + LabelText(tappedLabel));
                    return;
                }
                int line = printer.Lines.Count;
                printer.Line(depth, printer.Number(target) + "(tap)");
                WalkContent(printer, element, depth + 1);
                if (printer.Lines.Count == line + 1)
                {
                    printer.Lines[line] = printer.Lines[line].Replace("(tap)", $"(tap {element.GetType().Name})");
                }
                return;
            }
            WalkContent(printer, element, depth);
        }

        private static void WalkContent(Printer printer, Element element, int depth)
        {
            switch (element)
            {
                case Label label when !IsCaption(label):
                    PrintLabel(printer, label, depth);
                    break;
                case Label _:
                    break;
                case Button button:
                    PrintButton(printer, button, depth);
                    break;
                case ImageButton imageButton:
                    printer.Line(depth, printer.Number(new Target(imageButton, "image button")
                    {
                        Tap = () => Press(imageButton, imageButton)
                    }) + Describe(imageButton.Source) + (imageButton.IsEnabled ? "" : " (disabled)"));
                    break;
                case InputView input:
                    PrintInput(printer, input, depth);
                    break;
                case Switch toggle:
                    printer.Line(depth, printer.Number(new Target(toggle, "switch")
                    {
                        Tap = () => Toggle(toggle, Switch.IsToggledProperty)
                    }) + (toggle.IsToggled ? "[x]" : "[ ]") + " " + (Beside(toggle, false) ?? "switch"));
                    break;
                case CheckBox check:
                    printer.Line(depth, printer.Number(new Target(check, "check box")
                    {
                        Tap = () => Toggle(check, CheckBox.IsCheckedProperty)
                    }) + (check.IsChecked ? "[x]" : "[ ]") + " " + (Beside(check, false) ?? "check box"));
                    break;
                case DatePicker date:
                    // The date is only printed and gets no number, so it cannot be changed here.
                    // On Android, tapping a date picker opens a date dialog.
                    printer.Line(depth, "date: " + date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format));
                    break;
                case CarouselView carousel:
                    PrintCarousel(printer, carousel, depth);
                    break;
                case ItemsView items:
                    PrintItems(printer, items, depth);
                    break;
                default:
                    Children(printer, element, depth);
                    break;
            }
        }

        private static void PrintLabel(Printer printer, Label label, int depth)
        {
            if (label.FormattedText == null)
            {
                printer.Line(depth, LabelText(label));
                return;
            }
            var text = new StringBuilder();
            foreach (var span in label.FormattedText.Spans.ToList())
            {
                var taps = span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count == 0)
                {
                    text.Append(SpanText(span));
                    continue;
                }
                printer.Line(depth, text.ToString().Trim());
                text.Clear();
                printer.Line(depth, printer.Number(new Target(span, "tap span") { Tap = () => SendTapped(taps, label) }) + SpanText(span));
            }
            printer.Line(depth, text.ToString().Trim());
        }

        private static string LabelText(Label label) => label.FormattedText != null
            ? string.Concat(label.FormattedText.Spans.ToList().Select(SpanText))
            : TextTransformUtilites.GetTransformedText(label.Text, label.TextTransform);

        private static string SpanText(Span span) => TextTransformUtilites.GetTransformedText(span.Text, span.TextTransform);

        private static void PrintButton(Printer printer, Button button, int depth)
        {
            var text = TextTransformUtilites.GetTransformedText(button.Text, button.TextTransform);
            if (string.IsNullOrEmpty(text))
            {
                // A text-less (transparent) button over labels in its grid cell: the user sees and taps their text.
                var under = button.Parent is Grid grid
                    ? string.Join(" ", grid.Children.ToList().OfType<Label>()
                        .Where(l => l.IsVisible && Grid.GetRow(l) == Grid.GetRow(button) && Grid.GetColumn(l) == Grid.GetColumn(button))
                        .Select(LabelText).Where(t => !string.IsNullOrWhiteSpace(t)))
                    : "";
                text = button.ImageSource != null ? Describe(button.ImageSource)
                    : under.Length > 0 ? $"(button over: {under})" : "(button)";
            }
            printer.Line(depth, printer.Number(new Target(button, "button") { Tap = () => Press(button, button) })
                + text + (button.IsEnabled ? "" : " (disabled)"));
        }

        /// <summary>One tap: the recognizers that want a single tap fire, if the view takes input.</summary>
        private static void SendTapped(List<TapGestureRecognizer> taps, View view)
        {
            if (view.IsEnabled)
            {
                // Recognizers that need two or more taps never fire here, so a double-tap handler
                // cannot be reached through Tap.
                taps.Where(t => t.NumberOfTapsRequired <= 1).ToList().ForEach(t => t.SendTapped(view));
            }
        }

        private static void Press(VisualElement element, IButtonController controller)
        {
            if (element.IsEnabled)
            {
                controller.SendPressed();
                controller.SendReleased();
                controller.SendClicked();
            }
        }

        private static void Toggle(VisualElement element, BindableProperty property)
        {
            if (element.IsEnabled)
            {
                ((IElementController)element).SetValueFromRenderer(property, !(bool)element.GetValue(property));
            }
        }

        private static void PrintInput(Printer printer, InputView input, int depth)
        {
            var kind = input is Entry ? "entry" : input is Editor ? "editor" : input.GetType().Name.ToLowerInvariant();
            var caption = Beside(input, true);
            var text = string.IsNullOrEmpty(input.Text) ? (string.IsNullOrEmpty(input.Placeholder) ? "\"\"" : $"({input.Placeholder})")
                : input is Entry entry && entry.IsPassword ? $"\"{new string('*', entry.Text.Length)}\""
                : $"\"{input.Text}\"";
            var target = new Target(input, kind)
            {
                Type = value =>
                {
                    // The whole text is set in one change, so TextChanged fires once. Typing on a
                    // phone changes the text key by key.
                    if (input.IsEnabled && !input.IsReadOnly)
                    {
                        var max = input.MaxLength < 0 ? int.MaxValue : input.MaxLength;
                        ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, value.Length > max ? value.Substring(0, max) : value);
                    }
                }
            };
            printer.Line(depth, printer.Number(target) + (caption == null ? "" : caption + ": ") + kind + " " + text
                + (input.IsEnabled && !input.IsReadOnly ? "" : " (read-only)"));
        }

        private static bool IsCaption(Label label) =>
            label.Parent is Layout<View> layout && layout.Children.Count <= 3 && layout.Children.Any(v => v.IsVisible
                && (v is Switch || v is CheckBox || (v is InputView && layout.Children.IndexOf(v) > layout.Children.IndexOf(label))));

        /// <summary>The caption a user reads beside a control: the labels with it in a small layout (before it only, if asked).</summary>
        private static string Beside(View control, bool before)
        {
            if (!(control.Parent is Layout<View> layout) || layout.Children.Count > 3)
            {
                return null;
            }
            var siblings = layout.Children.ToList();
            int index = siblings.IndexOf(control);
            var caption = string.Join(" ", siblings.Where((view, i) => i != index && (!before || i < index))
                .OfType<Label>().Where(l => l.IsVisible).Select(LabelText).Where(t => !string.IsNullOrWhiteSpace(t)));
            return caption.Length > 0 ? caption : null;
        }

        private static string Describe(ImageSource source)
        {
            switch (source)
            {
                case FontImageSource font when !string.IsNullOrEmpty(font.Glyph):
                    return "(icon " + string.Join(" ", font.Glyph.EnumerateRunes().Select(r => $"U+{r.Value:X4}")) + ")";
                case FileImageSource file:
                    return $"(image {file.File})";
                default:
                    return "(image button)";
            }
        }

        private static void PrintCarousel(Printer printer, CarouselView carousel, int depth)
        {
            var items = Items(carousel);
            int position = Math.Max(0, Math.Min(carousel.Position, items.Count - 1));
            var target = new Target(carousel, "carousel")
            {
                Swipe = () =>
                {
                    var now = Items(carousel);
                    int next = carousel.Position + 1;
                    // Moves only forward, one item at a time, and never wraps to the first item
                    // even when Loop is set. On a phone, a carousel can also be swiped back.
                    if (carousel.IsSwipeEnabled && next < now.Count)
                    {
                        ((IElementController)carousel).SetValueFromRenderer(CarouselView.PositionProperty, next);
                        ((IElementController)carousel).SetValueFromRenderer(CarouselView.CurrentItemProperty, now[next]);
                        ItemView(carousel, now[next]); // the page swiped in is laid out at once
                    }
                }
            };
            var number = carousel.IsSwipeEnabled ? printer.Number(target) : "";
            if (items.Count == 0)
            {
                printer.Line(depth, number + "carousel (empty)");
                PrintEmptyView(printer, carousel, depth + 1);
                return;
            }
            printer.Line(depth, number + $"carousel {position + 1}/{items.Count}" + (carousel.IsSwipeEnabled ? " (swipe)" : ""));
            Walk(printer, ItemView(carousel, items[position]), depth + 1);
        }

        private static void PrintItems(Printer printer, ItemsView itemsView, int depth)
        {
            var items = Items(itemsView);
            printer.Line(depth, $"list: {items.Count} item{(items.Count == 1 ? "" : "s")}");
            if (items.Count == 0)
            {
                PrintEmptyView(printer, itemsView, depth + 1);
            }
            // A view is made for every item at once. The Android CollectionView realizes only the
            // items scrolled into view.
            foreach (var item in items)
            {
                int first = printer.Lines.Count;
                Walk(printer, ItemView(itemsView, item), depth + 1);
                if (printer.Lines.Count == first)
                {
                    printer.Line(depth + 1, "(empty)");
                }
                // A bullet marks where each item starts.
                printer.Lines[first] = printer.Lines[first].Remove(depth * 2, 2).Insert(depth * 2, "- ");
            }
        }

        private static void PrintEmptyView(Printer printer, ItemsView itemsView, int depth)
        {
            if (itemsView.EmptyView is View view)
            {
                Walk(printer, view, depth);
            }
            else if (itemsView.EmptyView != null)
            {
                printer.Line(depth, itemsView.EmptyView.ToString());
            }
        }

        /// <summary>The items now in ItemsSource; views kept for items that left it are dropped.</summary>
        private static List<object> Items(ItemsView itemsView)
        {
            var items = Snapshot(itemsView.ItemsSource);
            var views = s_itemViews.GetValue(itemsView, _ => new Dictionary<object, View>(ItemComparer.Instance));
            var present = new HashSet<object>(items.Select(Key), ItemComparer.Instance);
            foreach (var gone in views.Keys.Where(k => !present.Contains(k)).ToList())
            {
                itemsView.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
            return items;
        }

        /// <summary>A copy of the source read by index where it can be: another thread may be changing it.</summary>
        private static List<object> Snapshot(IEnumerable source)
        {
            if (!(source is IList list))
            {
                return source?.Cast<object>().ToList() ?? new List<object>();
            }
            var items = new List<object>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    items.Add(list[i]);
                }
                catch (ArgumentOutOfRangeException)
                {
                    break;
                }
            }
            return items;
        }

        /// <summary>The item's view, made once from ItemTemplate and kept, as the renderers keep theirs.</summary>
        private static View ItemView(ItemsView itemsView, object item)
        {
            var views = s_itemViews.GetValue(itemsView, _ => new Dictionary<object, View>(ItemComparer.Instance));
            if (views.TryGetValue(Key(item), out var view))
            {
                return view;
            }
            var template = itemsView.ItemTemplate;
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, itemsView);
            }
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            itemsView.AddLogicalChild(view);
            views[Key(item)] = view;
            return view;
        }

        private static readonly object NullItem = new object();

        private static object Key(object item) => item ?? NullItem;

        private sealed class ItemComparer : IEqualityComparer<object>
        {
            public static readonly ItemComparer Instance = new ItemComparer();

            public new bool Equals(object x, object y) =>
                x is string || x is ValueType ? object.Equals(x, y) : ReferenceEquals(x, y);

            public int GetHashCode(object obj) =>
                obj is string || obj is ValueType ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
        }

        private sealed class Target
        {
            public Target(object key, string kind)
            {
                Key = key;
                Kind = kind;
            }

            public object Key { get; }
            public string Kind { get; }
            public Action Tap { get; set; }
            public Action<string> Type { get; set; }
            public Action Swipe { get; set; }
        }

        private sealed class Printer
        {
            public List<string> Lines { get; } = new List<string>();
            public List<Target> Targets { get; } = new List<Target>();
            public bool Numbered { get; set; }

            public override string ToString() => string.Concat(Lines.Select(l => l + "\n"));

            /// <summary>One element a line; a text of several lines goes on indented one step more.</summary>
            public void Line(int depth, string text)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return;
                }
                var parts = text.Replace("\r", "").Split('\n');
                Lines.Add(new string(' ', depth * 2) + parts[0]);
                Lines.AddRange(parts.Skip(1).Select(p => new string(' ', depth * 2 + 2) + p));
            }

            public string Number(Target target)
            {
                if (!Numbered)
                {
                    return "";
                }
                Targets.Add(target);
                return $"[{Targets.Count}] ";
            }
        }
    }
}

// Stand-in for the Android framework: inflation of layout resources into view objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Builds views from a layout file: an element name is a stand-in view class (TextView,
    /// android.support.v7.widget.Toolbar) or an app view class by its full name; android:id,
    /// android:text and the few other attributes the app relies on are applied.
    /// </summary>
    internal static class LayoutXml
    {
        private static readonly XNamespace AndroidNs = ResourceTable.AndroidNamespace;
        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>();
        /// <summary>
        /// This list item is built here with only an id, so it lacks the text style and padding of
        /// Android's own simple_list_item_1 layout.
        /// </summary>
        private static readonly XElement SimpleListItem1 = new XElement("TextView", new XAttribute(AndroidNs + "id", "@android:id/text1"));

        internal static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            XElement element = resource == Android.Resource.Layout.SimpleListItem1 ? SimpleListItem1 : ResourceTable.GetLayout(resource)?.Root;
            if (element == null)
            {
                throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            }
            // This stub does not check for a root or for attachToRoot. Android throws an
            // InflateException for a merge without both, while this stub adds the children to
            // whatever root it got.
            if (element.Name.LocalName == "merge")
            {
                AddChildren(context, element, root);
                return root;
            }
            View view = Create(context, element, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private static View Create(Context context, XElement element, ViewGroup parent)
        {
            if (element.Name.LocalName == "include")
            {
                string layout = ((string)element.Attribute("layout") ?? string.Empty).Split('/').Last();
                View included = Create(context, ResourceTable.LoadFile("layout", layout).Root, parent);
                // Android overrides the included layout's size only when the include gives both
                // layout_width and layout_height. Apply here always sets it, and a missing size
                // becomes wrap_content.
                Apply(included, element, parent);
                return included;
            }
            Type type = ViewType(element.Name.LocalName);
            if (type == null)
            {
                throw new Java.Lang.RuntimeException("Binary XML file: Error inflating class " + element.Name.LocalName);
            }
            ConstructorInfo withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            View view = withAttributes != null
                ? (View)withAttributes.Invoke(new object[] { context, new AttributeSet(element) })
                : (View)Activator.CreateInstance(type, context);
            Apply(view, element, parent);
            if (view is ViewGroup group)
            {
                AddChildren(context, element, group);
            }
            return view;
        }

        private static void AddChildren(Context context, XElement element, ViewGroup group)
        {
            foreach (XElement child in element.Elements())
            {
                group.AddView(Create(context, child, group));
            }
        }

        /// <summary>Applies the attributes the app's code relies on.</summary>
        private static void Apply(View view, XElement element, ViewGroup parent)
        {
            if (parent != null)
            {
                // Only width and height are read here. Other layout_ attributes such as margins
                // and weight, which Android applies, are dropped.
                view.LayoutParameters = parent.GenerateLayoutParams(Size(element, "layout_width"), Size(element, "layout_height"));
            }
            string id = Attribute(element, "id");
            if (id != null)
            {
                string[] parts = id.Split('/');
                view.Id = ResourceTable.GetId("Id", parts[0].Contains("android:") ? "android:" + parts.Last().ToLowerInvariant() : parts.Last());
            }
            switch (Attribute(element, "visibility"))
            {
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
            }
            if (view is TextView text)
            {
                string value = Attribute(element, "text");
                if (value != null)
                {
                    text.Text = ResourceTable.Resolve(value, "String");
                }
                string hint = Attribute(element, "hint");
                if (hint != null)
                {
                    text.Hint = ResourceTable.Resolve(hint, "String");
                }
                if (Attribute(element, "inputType") == "textPassword")
                {
                    text.InputType = (InputTypes)0x81;
                }
            }
            if (view is CompoundButton button && Attribute(element, "checked") == "true")
            {
                button.Checked = true;
            }
            if (view is LinearLayout linear && Attribute(element, "orientation") == "vertical")
            {
                linear.Orientation = Orientation.Vertical;
            }
        }

        private static string Attribute(XElement element, string name)
        {
            return (string)element.Attribute(AndroidNs + name);
        }

        private static int Size(XElement element, string name)
        {
            string value = Attribute(element, name);
            switch (value)
            {
                case null:
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                default:
                    return (int)ResourceTable.ToPixels(ResourceTable.Resolve(value, "Dimension"));
            }
        }

        /// <summary>The view class of an element name: a framework widget by its simple name, or any class by its full name (any case).</summary>
        private static Type ViewType(string name)
        {
            lock (ViewTypes)
            {
                if (!ViewTypes.TryGetValue(name, out Type type))
                {
                    // This lookup ignores case, unlike Android's class loading, which is
                    // case-sensitive.
                    string[] candidates = name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
                    type = candidates
                        .SelectMany(candidate => AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(candidate, false, true)))
                        .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
                    ViewTypes[name] = type;
                }
                return type;
            }
        }

        /// <summary>The attributes of a layout element, handed to view constructors.</summary>
        private sealed class AttributeSet : Java.Lang.Object, IAttributeSet
        {
            internal AttributeSet(XElement element)
            {
                Element = element;
            }

            internal XElement Element { get; }
        }
    }
}

namespace EvtaTix.Ascent.Common.Wpf.Utility
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Provides pless strict methods to traverse the visual tree to find an object
    /// by uisng a DependencyObject or a Visual.
    /// </summary>
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP1020:PublicFieldNamesMustBeginWithUpperCaseLetter", Justification = "Uses Binding Convention.")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2602:DocumentationMustNotContainEmptyTags", Justification = "Allow empty <exception> tag.")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP1600:ElementsMustBeDocumented", Justification = "Temporary.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "May never extend a specific type.")]
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// Finds a source's ancestor with a given tyep for DependencyObject.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="type">The type of element should be seaching for.</param>
        /// <param name="specificTypeOnly">if set to <c>true</c> [specific type only].</param>
        /// <returns>Return a parent reference of which has a target type.</returns>
        public static DependencyObject FindAncestorByType(this DependencyObject element, Type type, bool specificTypeOnly)
        {
            if (element == null)
            {
                return null;
            }

            // The element itself is tested before its parents. IsSubclassOf does not cover
            // interfaces, so an interface type never matches.
            bool match = specificTypeOnly ? element.GetType() == type : element.GetType() == type || element.GetType().IsSubclassOf(type);
            if (match)
            {
                return element;
            }

            // Follows visual parents only, returning null once past the root.
            return FindAncestorByType(VisualTreeHelper.GetParent(element), type, specificTypeOnly);
        }

        /// <summary>
        /// Finds a result the parent with a given type for DependencyObject.
        /// </summary>
        /// <typeparam name="T">The target type the parent should be.</typeparam>
        /// <param name="depObj">The dep object.</param>
        /// <returns>Return a object which the type of that shoud be the target.</returns>
        public static T FindAncestorByType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return default(T);
            }

            // Matches T or any subclass. This overload has no exact-type option.
            return depObj is T ? (T)depObj : FindAncestorByType<T>(VisualTreeHelper.GetParent(depObj));
        }

        /// <summary>
        /// Finds an object wit a given type whose property has the specified property.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dp">The DependencyProperty.</param>
        /// <param name="value">The value.</param>
        /// <returns>Return a reference which is the custome property from the property which is type of DependencyProperty and whose value is equal to the value.</returns>
        public static DependencyObject FindAncestorWithPropertyValue(this DependencyObject element, DependencyProperty dp, object value)
        {
            if (element == null)
            {
                return null;
            }

            // A null property value is swapped for a fresh object, so a search for null never
            // matches. Values compare with Equals, so boxed values match by value.
            if ((element.GetValue(dp) ?? new object()).Equals(value))
            {
                return element;
            }

            return FindAncestorWithPropertyValue(VisualTreeHelper.GetParent(element), dp, value);
        }

        /// <summary>
        /// Find the Visaul Reference which the type is a FrameworkElement and whose Name is given.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The target name.</param>
        /// <returns>Return a Visual instance, if succeeded which is a FrameworkElement type.</returns>
        public static Visual FindDescendantByName(this Visual element, string name)
        {
            // Elements that are not FrameworkElement never match, whatever their name.
            return FindDescendant(element, e => e is FrameworkElement && (e as FrameworkElement).Name == name);
        }

        /// <summary>
        /// Find the visual reference of a specified type by giving the concrete type reference.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="type">The type target is given.</param>
        /// <param name="specificTypeOnly">Is it a strict equality matching target type, or consider the sub-type inherittance.</param>
        /// <returns>Return a Visual instance, if succeeded whose type is the target given.</returns>
        public static Visual FindDescendantByType(this Visual element, Type type, bool specificTypeOnly = true)
        {
            // Exact type by default. Pass false to include subclasses.
            return FindDescendant(element, (Visual e) => specificTypeOnly ? e.GetType() == type : e.GetType() == type || e.GetType().IsSubclassOf(type));
        }

        /// <summary>
        /// Find the specified reference whose type is given. The generic could be used.
        /// </summary>
        /// <typeparam name="T">The target type the object should be.</typeparam>
        /// <param name="element">The element.</param>
        /// <param name="specificTypeOnly">Is it a strict equality matching target type, or consider the sub-type inherittance.</param>
        /// <returns>Return a Visual instance, if succeeded whose type is the target type.</returns>
        public static T FindDescendantByType<T>(this Visual element, bool specificTypeOnly = true) where T : Visual
        {
            // The search returns either null or an instance of the requested type or a subclass,
            // so this cast cannot fail.
            return (T)FindDescendantByType(element, typeof(T), specificTypeOnly);
        }

        /// <summary>
        /// Finds a visual reference by by the way which its custome property type is DependencyProperty and whose value is the given value as the parameter.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dp">The define of the property which should be custome defined in the type.</param>
        /// <param name="value">The value.</param>
        /// <returns>Return a visual reference based on the way that transfer the parameter which is a custome type of the confition that the visual reference should satisfy.</returns>
        public static Visual FindDescendantWithPropertyValue(this Visual element, DependencyProperty dp, object value)
        {
            return FindDescendant(element, e => (e.GetValue(dp) ?? new object()).Equals(value));
        }

        /// <summary>
        /// Finds the descendant with non default property value by the property given.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dp">The custom property which should be defined in the type of DependencyProperty in the DependencyObject generic type.</param>
        /// <returns>Return the first visual based on the property by giving.</returns>
        public static Visual FindDescendantWithNonDefaultPropertyValue(this Visual element, DependencyProperty dp)
        {
            // Compares against the default from the metadata registered for the element's own
            // type.
            return FindDescendant(element, (Visual e) => !object.Equals(dp.GetMetadata(e).DefaultValue, e.GetValue(dp)));
        }

       /// <summary>
       /// The most basic method to find the descendant matching a predicate, for a complicated visual tree, we can use another 
       /// method application to ease to find our target.
       /// </summary>
       /// <param name="element">The element which is the current hierarchy of searching.</param>
       /// <param name="predicate">The predicate is a pluggin method, should be defined in the manner that how the target is defined, as
       /// a filter to find a subset.</param>
       /// <returns>Return the first visual in the hierarchy that satisfies the predicate, or null.</returns>
        public static Visual FindDescendant(this Visual element, Predicate<Visual> predicate)
        {
            if (element == null)
            {
                return null;
            }

            // Pre-order, depth-first search: the element is tested before its children, and the
            // first match in child order wins.
            if (predicate(element))
            {
                return element;
            }

            Visual result = null;
            // Applying the template first creates templated children that would otherwise not be
            // in the visual tree yet, so searching can build parts of the tree as a side effect.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // GetChild can return a child that is not a Visual. The "as" cast turns it into
                // null, and that branch is skipped.
                result = FindDescendant(VisualTreeHelper.GetChild(element, i) as Visual, predicate);

                if (result != null)
                {
                    break;
                }
            }

            return result;
        }
    }
}

using System.Windows;

namespace QuaneFen
{
    /// <summary>
    /// The base of AnimationWindow. It gives subclasses the named parts of their control template.
    /// </summary>
    public class GlassWindow : Window
    {
        /// <summary>
        /// Returns the template part with the given name, or null when the template has no such
        /// part of type T. Call it from OnApplyTemplate, once the template is applied.
        /// </summary>
        protected T GetChildControl<T>(string name) where T : DependencyObject
        {
            return GetTemplateChild(name) as T;
        }
    }
}

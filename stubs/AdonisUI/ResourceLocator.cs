// Stand-in for AdonisUI's ResourceLocator (AdonisUI is not served by NuGet here): the two color
// schemes are small dictionaries in this assembly, and SetColorScheme swaps the merged one.
using System;
using System.Linq;
using System.Windows;

namespace AdonisUI
{
    public static class ResourceLocator
    {
        public static Uri LightColorScheme { get; } = new Uri("pack://application:,,,/AdonisUI;component/ColorSchemes/Light.xaml");

        public static Uri DarkColorScheme { get; } = new Uri("pack://application:,,,/AdonisUI;component/ColorSchemes/Dark.xaml");

        public static void SetColorScheme(ResourceDictionary resources, Uri colorSchemeResourceUri)
        {
            var current = resources.MergedDictionaries.FirstOrDefault(d => d.Source == LightColorScheme || d.Source == DarkColorScheme);
            if (current != null)
            {
                resources.MergedDictionaries.Remove(current);
            }
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = colorSchemeResourceUri });
        }
    }
}

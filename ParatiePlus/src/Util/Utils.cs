using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class reporting a collection of utils
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Gets a child object of type T in visual tree
		/// </summary>
		/// <typeparam name="T">type of the object</typeparam>
		/// <param name="dpob">dependency object to be investigated</param>
		/// <returns>return the object of type T</returns>
		public static T GetChildObjectOfTypeInVisualTree<T>(DependencyObject dpob)
			where T : DependencyObject
		{
			// Depth-first search: each child is tested, then its whole subtree, before the next
			// sibling; returns null when nothing matches.
			int childCount = VisualTreeHelper.GetChildrenCount(dpob);

			for (int childIndex = 0; childIndex < childCount; childIndex++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(dpob, childIndex);

				if (child is T ofType)
				{
					return ofType;
				}

				ofType = GetChildObjectOfTypeInVisualTree<T>(child);

				if (ofType is not null)
				{
					return ofType;
				}
			}

			return null;
		}

		/// <summary>
		/// Find visual a property of type T
		/// </summary>
		/// <typeparam name="T">type of the object to the be found</typeparam>
		/// <param name="depObj">dependency object to be searched for</param>
		/// <returns>returns dependency object of type T </returns>
		public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj is not null)
            {
                // Lazy depth-first walk yielding every match, including matches nested inside an
                // earlier match; a null root yields nothing.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child is not null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

		/// <summary>
		/// Finds the visual child of the object
		/// </summary>
		/// <typeparam name="childItem">child type</typeparam>
		/// <param name="obj">the dependency object to be searched in</param>
		/// <returns>the child object</returns>
		public static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // Returns the first match of the depth-first walk and stops enumerating there.
            foreach (childItem child in FindVisualChildren<childItem>(obj))
            {
                return child;
            }

            return null;
        }
    }
}

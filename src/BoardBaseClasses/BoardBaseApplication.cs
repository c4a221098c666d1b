/*
 * Empty abstract WPF Application base that adds no members of its own.
 */
using System.Windows;
using System.Windows.Markup;

namespace BoardBaseClasses
{
    public abstract class BoardBaseApplication : Application
    {
    }
}

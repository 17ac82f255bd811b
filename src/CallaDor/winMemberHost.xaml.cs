using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CallaDor
{
    /// <summary>
    /// A plain window for the other member types' input panels: the panel, with a button for each
    /// of its project's commands.
    /// </summary>
    public partial class winMemberHost : Window
    {
        public winMemberHost(string title, UIElement panel, object project)
        {
            InitializeComponent();
            Title = "CallaDor - " + title;
            content.Content = panel;
            foreach (var property in project.GetType().GetProperties().Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)))
            {
                var command = property.GetValue(project) as ICommand;
                if (command != null)
                {
                    // "AddConcLoadCommand" shows as "Add Conc Load".
                    string label = Regex.Replace(property.Name.Replace("Command", ""), "(?<=[a-z])(?=[A-Z])", " ");
                    commandBar.Children.Add(new Button { Content = label, Command = command, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2) });
                }
            }
        }
    }
}

/*
 * Provides a window whose text-input handler blocks any typed text containing a character other
 * than 0 to 9.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlteLix
{
    /// <summary>
    /// Interaction logic for numeric.xaml
    /// </summary>
    public partial class numeric : Window
    {

        public numeric()
        {
            InitializeComponent();
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Setting Handled stops the text from reaching the box, so "7" is accepted while "7a"
            // or "-" is blocked.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}

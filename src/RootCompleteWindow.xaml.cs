/*
 * Window whose only behavior is its chat element's mouse-up handler, which opens the shared chat
 * window through App.ShowChatWindow without sending an open-chat event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace quanoTix
{
    /// <summary>
    /// Логика взаимодействия для RootCompleteWindow.xaml
    /// </summary>
    public partial class RootCompleteWindow : Window
    {
        public RootCompleteWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

       

    

        private void btnChatUs_MouseUp(object sender, MouseButtonEventArgs e)
        {
            App.ShowChatWindow();
        }

      
   }
}

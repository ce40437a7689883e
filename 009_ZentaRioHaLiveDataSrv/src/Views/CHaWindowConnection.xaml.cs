/*
 * A connection dialog whose bindings go to a CHaWindowConnectionViewModel built for the given
 * mode. The password box is handled in code-behind: it is filled from the view model's ConnInfo
 * when the grid loads and cleared when the server changes.
 */
using ArcGIS.Desktop.Framework.Controls;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Services;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;


namespace ZentaRio.HaLiveDataSrv.Views
{
    /// <summary>
    /// Interaction logic for CHaWindowConnection.xaml
    /// </summary>
    public partial class CHaWindowConnection : Window
    {
        public CHaWindowConnection(LiveDataConnectionMode mode)
        {
            InitializeComponent();
            DataContext = new CHaWindowConnectionViewModel(mode);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so the stored
            // value is copied in by hand.
            TextBoxPassword.Password = ((CHaWindowConnectionViewModel)DataContext).ConnInfo.Password;
        }

        private void ComboBoxServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking another server clears the password shown.
            TextBoxPassword.Password = "";
        }

        private void ComboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void ComboBoxDatabase_DropDownOpened(object sender, EventArgs e)
        {

        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}

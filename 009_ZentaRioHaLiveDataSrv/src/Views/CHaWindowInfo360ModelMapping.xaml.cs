/*
 * A model mapping window bound to a view model built from a mapping and a mode string. The
 * one-argument constructor forwards a null mapping along with the mode.
 */
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Core;
using ZentaRio.HaLiveDataSrv.Models.ModelResult;
using ZentaRio.HaLiveDataSrv.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Views;
/// <summary>
/// Interaction logic for CHaWindowInfo360ModelMapping.xaml
/// </summary>
public partial class CHaWindowInfo360ModelMapping : Window
{
    public CHaWindowInfo360ModelMapping(CHaModelMapping mapping, string mode)
    {
        InitializeComponent();
        DataContext = new CHaWindowInfo360ModelMappingViewModel(mapping, mode);
    }
    /// <summary>
    /// This constructor is used when there is no mapping to pass in.
    /// </summary>
    public CHaWindowInfo360ModelMapping(string mode)
        : this(null, mode)
    {
    }
}

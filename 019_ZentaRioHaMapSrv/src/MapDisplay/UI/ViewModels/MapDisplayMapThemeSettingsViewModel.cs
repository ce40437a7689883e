using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.ViewModels;

/// <summary>
/// Represents the view model for the map display map theme settings.
/// </summary>
public class MapDisplayMapThemeSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MapDisplayMapThemeSettingsViewModel"/> class.
    /// </summary>
    /// <param name="theme">The map theme.</param>
    public MapDisplayMapThemeSettingsViewModel(MapTheme theme)
    {
    }

    /// <summary>
    /// Gets or sets the map theme.
    /// </summary>
    /// <value>
    /// The map theme. <see cref="MapTheme" />
    /// </value>
    public MapTheme MapTheme { get => GetProperty(() => MapTheme); set => SetProperty(() => MapTheme, value); }

    /// <summary>
    /// Applies the settings to the map theme.
    /// </summary>
    [Command]
    public void ApplySettings()
    {
    }


    /// <summary>
    /// Cancels the settings.
    /// </summary>
    [Command]
    public void CancelSettings()
    {
    }
}

/*
 * Lets the user pick one of eight anchor positions for a point label and writes the choice as an
 * integer code into PointPlaceOption of a LabelSetting. The constructor remembers the starting
 * code. WindowLoaded runs on ArcGIS Pro's QueuedTask: it creates a default setting when none was
 * given, ticks the matching radio flag and fills PlacementText. Each radio click maps the button's
 * Tag text to a code and writes it at once, so Apply only closes the window while Cancel puts the
 * remembered code back. Codes run clockwise from 0 at top left to 7 at center left.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using Microsoft.VisualBasic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaMapSrv.MapDisplay.UI.ViewModels
{
    /// <summary>
    /// View model for the point label placement dialog. It edits PointPlaceOption on the
    /// LabelSetting it was given, and restores the original value when the dialog is cancelled.
    /// </summary>
    public class MapDisplayLabelPointPlacementViewModel : ViewModelBase
    {
        private LabelSetting _originLabelSetting;
        /// <summary>
        /// Null when the constructor got no LabelSetting; Cancel then restores nothing, including
        /// the default created in WindowLoaded.
        /// </summary>
        private int? _originPointPlaceOption;

        public MapDisplayLabelPointPlacementViewModel(LabelSetting labelSetting)
        {
            LabelSetting = labelSetting;
            _originPointPlaceOption = labelSetting?.PointPlaceOption;
        }

        public LabelSetting LabelSetting
        {
            get { return GetProperty(() => LabelSetting); }
            set { SetProperty(() => LabelSetting, value); }
        }

        public bool IsTopLeftChecked
        {
            get { return GetProperty(() => IsTopLeftChecked); }
            set { SetProperty(() => IsTopLeftChecked, value); }
        }

        public bool IsTopChecked
        {
            get { return GetProperty(() => IsTopChecked); }
            set { SetProperty(() => IsTopChecked, value); }
        }

        public bool IsTopRightChecked
        {
            get { return GetProperty(() => IsTopRightChecked); }
            set { SetProperty(() => IsTopRightChecked, value); }
        }

        public bool IsCenterLeftChecked
        {
            get { return GetProperty(() => IsCenterLeftChecked); }
            set { SetProperty(() => IsCenterLeftChecked, value); }
        }

        public bool IsCenterRightChecked
        {
            get { return GetProperty(() => IsCenterRightChecked); }
            set { SetProperty(() => IsCenterRightChecked, value); }
        }

        public bool IsBottomLeftChecked
        {
            get { return GetProperty(() => IsBottomLeftChecked); }
            set { SetProperty(() => IsBottomLeftChecked, value); }
        }

        public bool IsBottomChecked
        {
            get { return GetProperty(() => IsBottomChecked); }
            set { SetProperty(() => IsBottomChecked, value); }
        }

        public bool IsBottomRightChecked
        {
            get { return GetProperty(() => IsBottomRightChecked); }
            set { SetProperty(() => IsBottomRightChecked, value); }
        }

        public string PlacementText
        {
            get { return GetProperty(() => PlacementText); }
            set { SetProperty(() => PlacementText, value); }
        }

        [Command]
        public async void WindowLoaded(RoutedEventArgs e)
        {
            // this is to set the proper placement based from the selected symbol
            await ArcGIS.Desktop.Framework.Threading.Tasks.QueuedTask.Run(() =>
            {
                ArcGIS.Core.CIM.CIMTextSymbol textSymbol = null;

                // With no setting, a default is built from ArcGIS's default text symbol with
                // PointPlaceOption 0, so the dialog opens on Top Left.
                if (LabelSetting == null)
                {
                    textSymbol = ArcGIS.Desktop.Mapping.SymbolFactory.Instance.ConstructTextSymbol();
                    LabelSetting = new LabelSetting()
                    {
                        FontName = textSymbol.FontFamilyName,
                        Color = "#ff000000",
                        Size = textSymbol.GetSize(),
                        Style = Utils.TextStyle.Regular,
                        PointPlaceOption = 0,
                        LinePlaceOption = 1,
                        YOffset = 0
                    };
                }

                SetPlacementRadioChecked(LabelSetting);
                // The radio flags and the text come from the same code, e.g. code 5 ticks
                // IsBottomChecked and shows "Place on Bottom".
                PlacementText = "Place on " + GetPlacementDescriptionFromCode(LabelSetting.PointPlaceOption);

            }, TaskCreationOptions.None);
        }

        /// <summary>
        /// Leaves LabelSetting as PointPlacementChanged already edited it. The parameter must be
        /// the dialog Window, and DialogResult true tells the opener to keep the change.
        /// </summary>
        [Command]
        public void ApplyPlacement(object parameter)
        {
            ((Window)parameter).DialogResult = true;
            ((Window)parameter).Close();
        }

        [Command]
        public void CancelPlacement(object parameter)
        {
            // Restores only the code captured in the constructor; other LabelSetting fields are
            // not touched here.
            if (_originPointPlaceOption.HasValue && LabelSetting != null)
                LabelSetting.PointPlaceOption = _originPointPlaceOption.Value;
            ((Window)parameter).DialogResult = false;
            ((Window)parameter).Close();
        }

        [Command]
        public void PointPlacementChanged(RoutedEventArgs e)
        {
            RadioButton radioBtn = (RadioButton)e.Source;
            // Buttons without a Tag are ignored. The Tag text must exactly match a description
            // known to GetPlacementCodeFromDescription, otherwise the code becomes 1 while
            // PlacementText still shows the raw Tag.
            if (radioBtn.Tag == null) return;

            int placementCode = GetPlacementCodeFromDescription(radioBtn.Tag.ToString());
            // This writes straight into the shared LabelSetting; Cancel restores the original value.
            LabelSetting.PointPlaceOption = placementCode;
            PlacementText = "Place on " + radioBtn.Tag.ToString();
        }

        private void SetPlacementRadioChecked(LabelSetting labelSetting)
        {
            // this is to make sure all were not checked
            IsTopLeftChecked =
                IsTopChecked =
                IsTopRightChecked =
                IsCenterLeftChecked =
                IsCenterRightChecked =
                IsBottomLeftChecked =
                IsBottomChecked =
                IsBottomRightChecked = false;

            // Codes go clockwise, so 3 is center right and 7 is center left, and the cases are not
            // in grid order. A code outside 0 to 7 matches no case and leaves all eight flags
            // false.
            switch (labelSetting.PointPlaceOption)
            {
                case 0:
                    IsTopLeftChecked = true;
                    break;
                case 1:
                    IsTopChecked = true;
                    break;
                case 2:
                    IsTopRightChecked = true;
                    break;
                case 3:
                    IsCenterRightChecked = true;
                    break;
                case 4:
                    IsBottomRightChecked = true;
                    break;
                case 5:
                    IsBottomChecked = true;
                    break;
                case 6:
                    IsBottomLeftChecked = true;
                    break;
                case 7:
                    IsCenterLeftChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Inverse of GetPlacementCodeFromDescription. Any code outside 0 to 7 returns "Top"; for
        /// example, 9 shows "Place on Top" although no radio button is checked.
        /// </summary>
        private string GetPlacementDescriptionFromCode(int code)
        {
            string placement = "Top";
            switch (code)
            {
                case 0:
                    placement = "Top Left";
                    break;
                case 1:
                    placement = "Top";
                    break;
                case 2:
                    placement = "Top Right";
                    break;
                case 7:
                    placement = "Center Left";
                    break;
                case 3:
                    placement = "Center Right";
                    break;
                case 6:
                    placement = "Bottom Left";
                    break;
                case 5:
                    placement = "Bottom";
                    break;
                case 4:
                    placement = "Bottom Right";
                    break;
            }

            return placement;
        }

        /// <summary>
        /// Maps the exact, case-sensitive Tag text to its code. Unknown text yields 1 (Top),
        /// matching the default of GetPlacementDescriptionFromCode.
        /// </summary>
        private int GetPlacementCodeFromDescription(string tag)
        {
            int code = 1;
            switch (tag)
            {
                case "Top Left":
                    code = 0;
                    break;
                case "Top":
                    code = 1;
                    break;
                case "Top Right":
                    code = 2;
                    break;
                case "Center Left":
                    code = 7;
                    break;
                case "Center Right":
                    code = 3;
                    break;
                case "Bottom Left":
                    code = 6;
                    break;
                case "Bottom":
                    code = 5;
                    break;
                case "Bottom Right":
                    code = 4;
                    break;
            }

            return code;
        }
    }
}

using System.Text.Json.Serialization;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public partial class CHaWindowInfo360ResultViewModel
    {
        /// <summary>
        /// A simulation is edited inside an analysis group, so editing needs a chosen group.
        /// </summary>
        [JsonIgnore]
        public bool CanEdit => Group != null;
    }
}

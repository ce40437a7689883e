/*
 * Backs a result view with a list of groups, a selected group and a simulation record. RunDate and
 * SimulationName are flat bindable properties over Simulation; their setters create Simulation and
 * its Fields on first write. CanSave stays false until CanEdit is true, a run date is set and the
 * name is not blank.
 */
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Models.Datastore;
using System;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public partial class CHaWindowInfo360ResultViewModel : CHaViewModelBase
    {
        protected ObservableCollection<CHaGroup> _Groups;
        protected CHaGroup _Group;

        [JsonIgnore]
        public ObservableCollection<CHaGroup> Groups
        {
            get => _Groups;
            set
            {
                _Groups = value;
                RaisePropertyChanged(@"Groups");
            }
        }

        /// <summary>
        /// Also raises CanEdit and CanSave, so any save control bound to them updates whenever the
        /// selection changes.
        /// </summary>
        public CHaGroup Group
        {
            get => _Group;
            set
            {
                _Group = value;
                RaisePropertyChanged(@"Group");
                RaisePropertyChanged(@"CanEdit");
                RaisePropertyChanged(@"CanSave");
            }
        }

        /// <summary>
        /// The JsonIgnore wrappers keep System.Text.Json from writing these values twice; they are
        /// serialized only inside Simulation.
        /// </summary>
        [JsonIgnore]
        public DateTime? RunDate
        {
            get => Simulation?.Fields?.IwpRunDate;
            set
            {
                (Simulation ??= new CHaSimulation()).Fields ??= new CHaSimulation.SimulationFields();
                Simulation.Fields.IwpRunDate = value;
                RaisePropertyChanged(@"RunDate");
                RaisePropertyChanged(@"CanSave");
            }
        }

        [JsonIgnore]
        public string SimulationName
        {
            get => Simulation?.Oname;
            set
            {
                (Simulation ??= new CHaSimulation()).Oname = value;
                RaisePropertyChanged(@"SimulationName");
                RaisePropertyChanged(@"CanSave");
            }
        }

        [JsonIgnore]
        public bool CanSave => CanEdit && RunDate != null && !string.IsNullOrWhiteSpace(SimulationName);

        public CHaSimulation Simulation { get; set; }
        public long Buffer { get; set; }
        public long Parent { get; set; }
        public CHaDatabase Database { get; set; }
    }
}

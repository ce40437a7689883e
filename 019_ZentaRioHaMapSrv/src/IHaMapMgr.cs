using Obvebex.Common.Core;
using System.Collections.Generic;

namespace ZentaRio.HaMapSrv
{
  /// <summary>
  /// Contract for the map manager as seen by the core and its clients.
  /// </summary>
  public interface IHaMapMgr
  {
    /// <summary>
    /// Initializes the HaMapMgr instance.
    /// </summary>
    /// <returns>True if success, otherwise false</returns>
    bool Init();

    /// <summary>
    /// Release components must be destroyed
    /// </summary>
    void Destroy();

    bool IsMapMgr();
    bool IsServer();

    bool HaveInput();
    bool HaveOutput();
    bool OutputOK();

    string XdbName();
    string XdbPath();

    string MapDate();
    string DefaultMap();
    string TempDir();

    /// <summary>
    /// bLock true protects the attribute fields, false releases them.
    /// </summary>
    bool LockAttrFields(bool bLock);

    bool EditAttrFields();

    bool EditColorScaling();

    bool EditEnergyCharge();

    bool EditLabelField();

    bool ResetColorRamp();

    bool EditSelectedOnLayer();

    bool SelectSCADA();

    bool ShowElemInWorkspace();

    bool UpdateSymbology();

    bool UpdateLabels();

    string RunSectionAnalysis();

    bool SnapSelectedToNearest(float fTol);

    /// <summary>
    /// The returned string is either a success result or an error message, never a plain boolean
    /// status.
    /// </summary>
    string RunDisruptedCustomerAnalysis(List<ulong> valves, string zoneName, string tableName);

    /// <summary>
    /// Zooms to element in the geodatabase
    /// </summary>
    /// <param name="moduleType"></param>
    /// <param name="tableUid"></param>
    /// <param name="IDs"></param>
    /// <returns></returns>
    bool ZoomToElement(CHaModelData.ModuleType moduleType, int tableUid, List<ulong> IDs);

    /// <summary>
    /// Zooms to the specified element
    /// </summary>
    bool ZoomTo(CHaModelData.ModuleType moduleType, int tableUid, ulong ID);
  }
}

/*
 * Holds the data for the 24h chapter, which is one CSVResource time model. Verification reports no
 * localisation entries. At Optional importance only, it reports one external file per time-model
 * entry, using each pair's Key as language ID and its Value as path, so missing CSV files never
 * fail the source.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;

public class RO24h : ResourceObject
{
  //******************************************************************/
  //  Fields

  [SerializeField]
  private CSVResource _timeModel;

  //******************************************************************/
  //  Properties

  public CSVResource TimeModel { get { return _timeModel; } }

  //******************************************************************/
  //  Methods - Virtual Public

  protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
  {
    if (importance == ResourceVerifyImportance.Optional)
    {
      List<ExternalResource> paths = new List<ExternalResource>();

      // A missing model or file list returns null, which the base verification treats as nothing
      // to check.
      if (_timeModel == null || _timeModel.Files == null)
      {
        return null;
      }

      foreach (PairStringString pair in _timeModel.Files)
      {
        paths.Add(new ExternalResource() { LanguageID = pair.Key, Path = pair.Value });
      }

      return paths.ToArray();
    }

    return null;
  }

  protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
  {
    return null;
  }
}

/*
 * Base class for resource data types; it checks that an object's files exist and that its
 * localisation IDs resolve. Subclasses supply lists of external file links and localisation IDs
 * for each importance. Verify runs both checks at Required and Optional importance, and each check
 * appends report items for its entries. At the end Verify appends a Source item for the object
 * itself. Only the Required checks affect that Source item, because the Optional checks always
 * return true.
 */
using System.Collections.Generic;
using NordaVan.Albevex.SalesApp;
using LocalisationHelper = NordaVan.Albevex.SalesApp.LocalisationHelper;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

public abstract class ResourceObject
{
  //******************************************************************/
  //  Inner

  public class ExternalResource
  {
    public string Path { get; set; }

    public string LanguageID {  get; set; }

    public string ID { get; set; }
  }

  //******************************************************************/
  //  Properties

  public virtual string ID { get { return this.GetType().Name;  } set { } }

  //******************************************************************/
  //  Methods - Virtual Public

  public virtual void Verify(ResourceVerifyReport report)
  {
    bool success = true;

    success &= VerifyExternalResources(report, ResourceVerifyImportance.Required);
    VerifyExternalResources(report, ResourceVerifyImportance.Optional);

    success &= VerifyLocalisationResources(report, ResourceVerifyImportance.Required);
    VerifyLocalisationResources(report, ResourceVerifyImportance.Optional);

    // The Source item is Success only when both Required checks pass, and a missing required file
    // makes it Other.
    report.Add(ID, this, null, ResourceVerifyType.Source, ResourceVerifyImportance.Required, success ? ResourceVerifyResult.Success : ResourceVerifyResult.Other);
  }

  protected virtual bool VerifyLocalisationResources(ResourceVerifyReport report, ResourceVerifyImportance importance)
  {
    // Without a localisation manager the check is skipped and adds no report items.
    if (LocalisationManager.InstanceQuery == null)
    {
      return true;
    }

    string[] localisationResources = GetLocalisationResourceLinks(importance);

    if (DotNetHelper.NullOrEmpty(localisationResources))
    {
      return true;
    }

    bool success = true;

    List<LocalisationLanguage> languages = LocalisationManager.Instance.Languages;

    // Each non-empty ID adds one item per language, so 2 IDs and 3 languages give 6 items, and a
    // null text counts as NotFound.
    foreach (string id in localisationResources)
    {
      if (string.IsNullOrEmpty(id))
      {
        report.Add(id, this, null, ResourceVerifyType.LocalisationReference, importance, ResourceVerifyResult.Invalid);

        success = false;
      }

      foreach (LocalisationLanguage language in languages)
      {
        string text = language.GetText(id);

        report.Add(id, this, language.ID, ResourceVerifyType.LocalisationReference, importance, text != null ? ResourceVerifyResult.Success : ResourceVerifyResult.NotFound);

        success &= text != null;
      }
    }

    // Optional results are recorded but never fail the caller.
    if (importance != ResourceVerifyImportance.Required)
    {
      return true;
    }

    return success;
  }

  protected virtual bool VerifyExternalResources(ResourceVerifyReport report, ResourceVerifyImportance importance)
  {
    ExternalResource[] externalResources = GetExternalResourceLinks(importance);

    if (DotNetHelper.NullOrEmpty(externalResources))
    {
      return true;
    }

    bool success = true;

    if (externalResources != null)
    {
      foreach (ExternalResource externalResource in externalResources)
      {
        // Empty paths are Invalid without a file lookup. Other paths are resolved with
        // GetResourceFilePath and checked on disk, which gives NotFound or Success.
        if (string.IsNullOrEmpty(externalResource.Path))
        {
          report.Add(externalResource.Path, this, externalResource.LanguageID, ResourceVerifyType.ExternalReference, importance, ResourceVerifyResult.Invalid);

          success = false;
        }
        else if (!System.IO.File.Exists(ResourceManager.GetResourceFilePath(externalResource.Path)))
        {
          report.Add(externalResource.Path, this, externalResource.LanguageID, ResourceVerifyType.ExternalReference, importance, ResourceVerifyResult.NotFound);

          success = false;
        }
        else
        {
          report.Add(externalResource.Path, this, externalResource.LanguageID, ResourceVerifyType.ExternalReference, importance, ResourceVerifyResult.Success);
        }
      }
    }

    if (importance != ResourceVerifyImportance.Required)
    {
      return true;
    }

    return success;
  }

  //******************************************************************/
  //  Methods - Protected

  protected static void AddLanguageDependantPath(string id, ref List<ExternalResource> externalResources)
  {
    // Looks id up in every language and treats each translated text as a file path. An ID
    // translated into two languages yields two entries, and an empty ID or one with no
    // translations adds none.
    if (string.IsNullOrEmpty(id))
    {
      return;
    }

    Dictionary<string, string> paths = LocalisationHelper.GetTextInLanguages(id);

    if (DotNetHelper.NullOrEmptyGeneric(paths))
    {
      return;
    }

    foreach (KeyValuePair<string, string> pair in paths)
    {
      externalResources.Add(new ExternalResource() { LanguageID = pair.Key, Path = pair.Value, ID = id });
    }
  }

  //******************************************************************/
  //  Methods - Abstract Protected

  protected abstract ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance);
  protected abstract string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance);

  //******************************************************************/
  //  Debug Methods

  public ICollection<ExternalResource> DebugGetExternalFiles()
  {
    // Collects Optional links, then Required links, without verifying them or removing duplicates.
    List<ExternalResource> paths = new List<ExternalResource>();

    ExternalResource[] array = GetExternalResourceLinks(ResourceVerifyImportance.Optional);

    if (array != null)
    {
      paths.AddRange(array);
    }

    array = GetExternalResourceLinks(ResourceVerifyImportance.Required);

    if (array != null)
    {
      paths.AddRange(array);
    }

    return paths;
  }
}

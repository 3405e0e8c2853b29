/*
 * Holds the main chapter data: social links, the EULA version and URL, three image fields and a
 * set of galleries. The image fields and gallery item paths are localisation IDs whose translated
 * text is a file path. Optional external verification expands each into one entry per language
 * through AddLanguageDependantPath. Optional localisation verification checks the link, image and
 * gallery title IDs in every language. Nothing here is Required, so gaps only lead to warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albevex.Resource.Tier1;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

public class ROMain : ResourceObject
{
  //******************************************************************/
  //  Fields

  [SerializeField]
  private string _linkFacebook;
  [SerializeField]
  private string _linkYoutube;

  [SerializeField]
  private int _eulaVersion;
  [SerializeField]
  private string _eulaUrl;

  [SerializeField]
  private string _imagePathWarranty;

  [SerializeField]
  private string _imagePathMadeInGermany;
  [SerializeField]
  private string _imagePathGreenEnergy;

  [SerializeField]
  private Gallery[] _galleries;

  //******************************************************************/
  //  Properties

  public string LinkFacebook { get { return _linkFacebook; } }
  public string LinkYoutube { get { return _linkYoutube; } }

  public int EulaVersion { get { return _eulaVersion; } }

  public string EulaUrl { get { return _eulaUrl; } }

  public string ImagePathWarranty { get { return _imagePathWarranty; } }

  public string ImagePathMadeInGermany { get { return _imagePathMadeInGermany; } }
  public string ImagePathGreenEnergy { get { return _imagePathGreenEnergy; } }

  //******************************************************************/
  //  Methods - Nonvirtual Public

  public Gallery GetGallery(string id)
  {
    // Array.Find throws ArgumentNullException when _galleries is unset. Otherwise it returns the
    // first gallery whose ID equals id, or the default when none does.
    return Array.Find(_galleries, x => x.ID == id);
  }

  //******************************************************************/
  //  Methods - Virtual Public

  protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
  {
    if (importance == ResourceVerifyImportance.Optional)
    {
      List<ExternalResource> paths = new List<ExternalResource>();

      // Each call looks the ID up in every language and appends one path per translation, and an
      // empty ID adds nothing.
      AddLanguageDependantPath(_imagePathWarranty, ref paths);

      AddLanguageDependantPath(_imagePathMadeInGermany, ref paths);
      AddLanguageDependantPath(_imagePathGreenEnergy, ref paths);

      if (_galleries != null)
      {
        foreach (Gallery gallery in _galleries)
        {
          if (gallery.Items != null)
          {
            foreach (GalleryItem item in gallery.Items)
            {
              if (item.Path != null)
              {
                AddLanguageDependantPath(item.Path, ref paths);
              }
            }
          }
        }
      }

      return paths.ToArray();
    }

    return null;
  }

  protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
  {
    if (importance == ResourceVerifyImportance.Optional)
    {
      // constants
      List<string> localisationIDs = new List<string>();

      // Fields are added even when empty, and an empty ID becomes an Invalid optional entry in the
      // report instead of being skipped.
      localisationIDs.Add(_linkFacebook);
      localisationIDs.Add(_linkYoutube);

      localisationIDs.Add(_imagePathWarranty);

      localisationIDs.Add(_imagePathMadeInGermany);
      localisationIDs.Add(_imagePathGreenEnergy);

      if (_galleries != null)
      {
        foreach (Gallery gallery in _galleries)
        {
          if (gallery.Items != null)
          {
            foreach (GalleryItem item in gallery.Items)
            {
              // Titles are localisation IDs too, while gallery item paths were already checked as
              // files above.
              localisationIDs.Add(item.Title);
            }
          }
        }
      }

      // done
      return localisationIDs.ToArray();
    }

    return null;
  }
}

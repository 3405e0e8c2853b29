/*
 * Collects the results of a verification run as a flat list, in the order they are added. Each
 * item pairs an ID with the checked resource object, a language ID, the check type, its importance
 * and the result. ResourceManager.VerifyResources fills one report and hands it to each resource's
 * Verify. ResourceSourceDefinition carries the ID, content-relative path and runtime type that
 * ResourceManager.AddSource registers.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using NordaVan.Albevex;
using NordaVan.TCore.TFileIO;

public class ResourceVerifyReport
{
    public List<ResourceVerifyReportItem> Items { get; set; }

    public ResourceVerifyReport()
    {
        this.Items = new List<ResourceVerifyReportItem>();
    }

    /// <summary>
    /// Appends without checking for duplicates. File-level failures pass null for the source object
    /// and the language.
    /// </summary>
    public void Add(
        string id,
        ResourceObject source,
        string languageID,
        ResourceVerifyType type,
        ResourceVerifyImportance importance,
        ResourceVerifyResult result)
    {
        this.Items.Add
        (
            new ResourceVerifyReportItem()
            {
                ID = id,
                SourceObject = source,
                LanguageID = languageID,
                Type = type,
                Result = result,
                Importance = importance
            }
        );
    }

    public class ResourceVerifyReportItem
    {
        public string ID { get; set; }
        public ResourceObject SourceObject { get; set; }
        public ResourceVerifyType Type { get; set; }
        public ResourceVerifyResult Result { get; set; }
        public ResourceVerifyImportance Importance { get; set; }
        public string LanguageID { get; set; }
    }
}

public class ResourceSourceDefinition
{
    public string ID { get; set; }
    public string Path { get; set; }
    public Type Type { get; set; }
}

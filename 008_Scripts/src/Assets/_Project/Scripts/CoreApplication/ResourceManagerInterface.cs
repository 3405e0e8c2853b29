/*
 * Runs resource verification and turns the result into one of the UnityEvents below. It also has
 * thin wrappers that register, clear and scan sources on the ResourceManager singleton. Verify
 * activates the object and starts VerifyCoroutine. The coroutine raises VerifyIntialized, waits a
 * frame, lets the manager fill a ResourceVerifyReport, logs the failures and a full checklist, and
 * then picks an event from the worst failed importance. AddResources feeds the manager the
 * definitions from ResourceObjectHelper. Clear, DebugCheckFoUnusedFiles and AddResources do
 * nothing when no manager instance exists.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;

public class ResourceManagerInterface : MonoBehaviour
{
  //******************************************************************/
  //  Fields

  [SerializeField]
  private bool _ignoreVerification;
  [SerializeField]
  private bool _ignoreVerificationInEditor;

  //******************************************************************/
  //  Events

  [ReorderableEvent]
  public UnityEvent VerifyIntialized;
  [ReorderableEvent]
  public ResourceVerifyReportArgumentEvent VerifySuccess;
  [ReorderableEvent]
  public ResourceVerifyReportArgumentEvent VerifyPartialSuccess;
  [ReorderableEvent]
  public ResourceVerifyReportArgumentEvent VerifyFail;

  //******************************************************************/
  //  Methods - Public

  public void Verify()
  {
    // Unity cannot start a coroutine on an inactive GameObject, so the object is activated first.
    gameObject.SetActive(true);

    StartCoroutine(VerifyCoroutine());
  }

  private IEnumerator VerifyCoroutine()
  {
    if (VerifyIntialized != null)
    {
      VerifyIntialized.Invoke();
    }

    // Lets one frame pass after VerifyIntialized before the manager is queried.
    yield return null;

    ResourceManager manager = ResourceManager.Instance;

    if (manager == null)
    {
      if (VerifyFail != null)
      {
        // With no manager there is no report, so VerifyFail listeners receive null and must handle
        // it.
        VerifyFail.Invoke(null);
      }

      yield break;
    }

    ResourceVerifyReport report = new ResourceVerifyReport();

    // The report is read only after the coroutine resumes from this yield.
    yield return manager.VerifyResources(report);

    StringBuilder builder = new StringBuilder();

    // Tracks the worst importance among failed items, and Required wins over Optional. It stays
    // null when everything succeeded, so nothing is logged at warning or error level.
    ResourceVerifyImportance? highestImportanceMissing = null;

    foreach (ResourceVerifyReport.ResourceVerifyReportItem item in report.Items)
    {
      if (item.Result == ResourceVerifyResult.Success)
      {
        continue;
      }

      builder.Append("[ ] [" + (item.SourceObject != null ? item.SourceObject.GetType().Name : "null") + "] ");
      builder.Append("id: " + item.ID + 
        " languageID: " + (item.LanguageID != null ? item.LanguageID : "null")
        + " type: " + item.Type.ToString() 
        + " importance: " + item.Importance.ToString() 
        + " result: " + item.Result.ToString() 
        + "\n");

      if (item.Importance == ResourceVerifyImportance.Optional)
      {
        if (!highestImportanceMissing.HasValue || (highestImportanceMissing.HasValue && highestImportanceMissing.Value != ResourceVerifyImportance.Required))
        {
          highestImportanceMissing = ResourceVerifyImportance.Optional;
        }
      }
      if (item.Importance == ResourceVerifyImportance.Required)
      {
        highestImportanceMissing = ResourceVerifyImportance.Required;
      }
    }

    if (highestImportanceMissing.HasValue)
    {
      switch (highestImportanceMissing.Value)
      {
        case ResourceVerifyImportance.Optional:

          Debug.LogWarning("[ResourceManagerInterface.Verify]\n" + builder.ToString());

          break;
        default:

          Debug.LogError("[ResourceManagerInterface.Verify]\n" + builder.ToString());

          break;
      }
    }

    builder = new StringBuilder();

    foreach (ResourceVerifyReport.ResourceVerifyReportItem item in report.Items)
    {
      // Lists every item and ticks successes with x, for example "[x] [ROMain] id: ROMain" for a
      // passing ROMain source entry.
      builder.Append("[" + (item.Result == ResourceVerifyResult.Success ? "x" : " ") + "] ");
      builder.Append("[" + (item.SourceObject != null ? item.SourceObject.GetType().Name : "null") + "] ");
      builder.Append("id: " + item.ID + "\n");
    }

    Debug.Log("[ResourceManagerInterface.Verify]\n" + builder.ToString());

    // detect state
    int state = 0;

    foreach (ResourceVerifyReport.ResourceVerifyReportItem item in report.Items)
    {
      if (item.Result != ResourceVerifyResult.Success)
      {
        // Any Required failure sets -1 and stops the scan, while Optional failures leave 1. For
        // example, one missing optional image and no required gaps gives 1.
        state = item.Importance == ResourceVerifyImportance.Required ? -1 : 1;

        if (state == -1)
        {
          break;
        }
      }
    }

    // set action to run
    ResourceVerifyReportArgumentEvent action = null;

    switch (state)
    {
      case 0:
        action = VerifySuccess;
        break;
      case 1:
        action = VerifyPartialSuccess;
        break;
      case -1:
        action = VerifyFail;
        break;
      default:
        action = VerifyFail;
        break;
    }

    // ignore error and invoke verify success
    if (_ignoreVerification && state < 0)
    {
      Debug.LogWarning("[ResourceManagerInterface.Verify] Verification failed");

      action = VerifyPartialSuccess;
    }

    // redirect partial success to success
    if (action == VerifyPartialSuccess)
    {
      action = VerifySuccess;
    }

    // invoke action
    if (action != null)
    {
      // Success listeners get the full report, including any optional failures.
      action.Invoke(report);
    }
  }

  public void AddResources()
  {
    ResourceManager manager = ResourceManager.Instance;

    if (manager == null)
    {
      return;
    }

    // Registers each definition in the order ResourceObjectHelper lists them.
    foreach (ResourceSourceDefinition definition in ResourceObjectHelper.GetResourceList())
    {
      manager.AddSource(definition.ID, definition.Path, definition.Type);
    }
  }

  public void Clear()
  {
    if (ResourceManager.Instance == null)
    {
      return;
    }

    ResourceManager.Instance.Clear();
  }

  public void DebugCheckFoUnusedFiles()
  {
    if (ResourceManager.Instance != null)
    {
      ResourceManager.Instance.DebugCheckForUnusedFiles(ResourceManager.GetResourceFilePath(null));
    }
  }
}

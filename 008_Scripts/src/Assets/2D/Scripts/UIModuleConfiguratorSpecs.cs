/*
 * Shows the specs of an n-by-m module grid as localised text: total power, yield, 30-year yield,
 * and overall width and height. Every public setter, and every language change, recomputes all
 * five values from the stored grid size. HandleMatrixChanged stores a new size and recomputes.
 * Until HandleMatrixChanged first runs, n and m are 0, so power and yield read 0 and each
 * dimension reads minus one gap. A separate notice object can be shown for positive bifaciality,
 * but only once per component.
 */
using static NxMMatrixConfigurator;
using NordaVan.Albevex.SalesApp;
using LocalisationHelper = NordaVan.Albevex.SalesApp.LocalisationHelper;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using UnityEngine.UI;

public class UIModuleConfiguratorSpecs : MonoBehaviour {

    [Header("UI Fields")]
    [SerializeField] private Text _power;
    [SerializeField] private Text _yield;
    [SerializeField] private Text _yield30years;
    [SerializeField] private Text _dimensionsX;
    [SerializeField] private Text _dimensionsY;
	[SerializeField] private GameObject _goBifacialityNotice;

	private string _formatPower = "F1";
    private string _formatYield = "F1";
    private string _formatDimension = "F2";
	/// <summary>
	/// Cleared the first time the notice is shown, and nothing here sets it back. Later positive
	/// values never show the notice again, although hiding still works.
	/// </summary>
	private bool _canShowBifacialityShowCounter = true;

	/// <summary>
	/// Last grid size received through HandleMatrixChanged. UpdateSet and language changes
	/// recompute with these values.
	/// </summary>
	private int _n;
    private int _m;
    private float _powerPerModule;
    private float _powerPerModuleMultiplier;
    private float _insolationValue;
    private float _insolationValueMultiplier;
    private Vector2 _moduleDimension;
    private Vector2 _moduleGapDimension;
    private float _bifaciality;
    private float _bifacialityMultiplier;

    /// <summary>
    /// Each property setter recomputes all texts at once, so assigning several inputs in a row
    /// redraws once per assignment.
    /// </summary>
    public float PowerPerModule {
        get => _powerPerModule;
        set {
            _powerPerModule = value;
            UpdateSet();
        }
    }

    public float PowerPerModuleMultiplier {
        get => _powerPerModuleMultiplier;
        set {
            _powerPerModuleMultiplier = value;
            UpdateSet();
        }
    }

    public float InsolationValue {
        get => _insolationValue;
        set {
            _insolationValue = value;
            UpdateSet();
        }
    }

    public float InsolationValueMultiplier {
        get => _insolationValueMultiplier;
        set {
            _insolationValueMultiplier = value;
            UpdateSet();
        }
    }

    public Vector2 ModuleDimension {
        get => _moduleDimension;
        set {
            _moduleDimension = value;
            UpdateSet();
        }
    }

    public Vector2 ModuleGapDimension {
        get => _moduleGapDimension;
        set {
            _moduleGapDimension = value;
            UpdateSet();
        }
    }

    public float Bifaciality {
        get => _bifaciality;
        set {
            _bifaciality = value;
            UpdateSet();
        }
    }

    public float BifacialityMultiplier {
        get => _bifacialityMultiplier;
        set {
            _bifacialityMultiplier = value;
            UpdateSet();
        }
    }

    public string FormatPower {
        get => _formatPower;
        set {
            _formatPower = value;
            UpdateSet();
        }
    }

    public string FormatYield {
        get => _formatYield;
        set {
            _formatYield = value;
            UpdateSet();
        }
    }

    public string FormatDimension {
        get => _formatDimension;
        set {
            _formatDimension = value;
            UpdateSet();
        }
    }

    /// <summary>
    /// The handler is removed before it is added, so it is never registered twice. It is then
    /// called once to render with the current language.
    /// </summary>
    private void Start() {
        if (LocalisationManager.Instance != null) {
            LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
            LocalisationManager.Instance.LanguageChanged += HandleLanguageChanged;
            HandleLanguageChanged(LocalisationManager.Instance.Language);
        }
    }

    private void OnDestroy() {
        if (LocalisationManager.Instance != null)
            LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
    }

    private void HandleLanguageChanged(LocalisationLanguage language) {
        Set(_n, _m);
    }

    public void UpdateSet() {
        Set(_n, _m);
    }

    /// <summary>
    /// Null data is ignored, and the previous grid size stays in effect.
    /// </summary>
    public void HandleMatrixChanged(MatrixChangedData data) {
        if (data == null)
            return;

        _n = data.N;
        _m = data.M;

        Set(data.N, data.M);
    }

    private void Set(int n, int m) {
        int moduleQty = n * m;

        // Power is per-module power × its multiplier × (100 + bifaciality) × bifaciality
        // multiplier × module count. For example, 400 × 1 × (100 + 10) × 0.01 × (2 × 3) = 2640.
        SetTextFormated(_power,
            PowerPerModule *
            PowerPerModuleMultiplier *
            ((100 + Bifaciality) * BifacialityMultiplier) *
            moduleQty, _formatPower);

        // Yield is the power product multiplied by the insolation value and its multiplier.
        SetTextFormated(_yield,
            PowerPerModule *
            PowerPerModuleMultiplier *
            ((100 + Bifaciality) * BifacialityMultiplier) *
            moduleQty *
            InsolationValue *
            InsolationValueMultiplier ,_formatYield);
		    
        // Width is n modules plus the n − 1 gaps between them. For example, with module 1.7, gap
        // 0.02 and n = 3: 5.1 + 0.04 = 5.14, shown as "5.14" with F2.
        SetTextFormated( _dimensionsX, 
            ModuleDimension.x * n +
            ModuleGapDimension.x * ( n - 1),_formatDimension);

        SetTextFormated( _dimensionsY,
            ModuleDimension.y * m +
            ModuleGapDimension.y * ( m - 1),_formatDimension);

        // Same product as the yield, multiplied further by 30 and 0.92.
        SetTextFormated( _yield30years,
            PowerPerModule *
            PowerPerModuleMultiplier *
            ((100 + Bifaciality) * BifacialityMultiplier) *
            moduleQty *
            InsolationValue *
            InsolationValueMultiplier * 30 * 0.92f,_formatYield);
    }

    /// <summary>
    /// Unassigned Text fields are skipped. With a localisation manager the number is formatted for
    /// its current language; otherwise float.ToString uses the thread's current culture.
    /// </summary>
    private void SetTextFormated(Text text, float value, string format) {
        if (text == null)
            return;

        text.text = LocalisationManager.Instance != null
            ? LocalisationHelper.FormatFloat( value, format, LocalisationManager.Instance.Language ) 
            : value.ToString(format);
    }
	
	/// <summary>
	/// A positive value shows the notice, but only while the one-time flag allows it. Zero or a
	/// negative value always hides it.
	/// </summary>
	public void ShowBifacialityNotice(float value) {
		if (_goBifacialityNotice != null && value > 0f && _canShowBifacialityShowCounter) {
			_goBifacialityNotice.SetActive(true);
            _canShowBifacialityShowCounter = false;
		}
		if (value <= 0.0f) {
			HideBifacialityNotice();
		}
    }
	public void HideBifacialityNotice() {
        if (_goBifacialityNotice != null) {
            _goBifacialityNotice.SetActive(false);
        }
    }
}

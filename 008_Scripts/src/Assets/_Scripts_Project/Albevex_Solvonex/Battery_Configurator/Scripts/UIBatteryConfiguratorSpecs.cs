/*
 * Shows the totals for an n-by-m grid of modules: power, yield, 30-year yield, and overall width
 * and height, each formatted for the current language. A matrix change arrives through
 * HandleMatrixChanged, which caches n and m. Every property setter and every language change then
 * recomputes through Set using those cached counts. Start hooks LanguageChanged and renders once,
 * and OnDestroy unhooks it. Until the first matrix event, n and m are 0. So power and yield read
 * 0, and each dimension reads minus one gap, since 0 * size + gap * (0 - 1) = -gap.
 */
using NordaVan.Albevex.SalesApp;
using LocalisationHelper = NordaVan.Albevex.SalesApp.LocalisationHelper;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using UnityEngine.UI;

public class UIBatteryConfiguratorSpecs : MonoBehaviour
{
	/// <summary>
	/// Each label target may be left unassigned; SetTextFormated skips a null Text.
	/// </summary>
	[SerializeField]
	private Text _power;

	[SerializeField]
	private Text _yield;

	[SerializeField]
	private Text _yield30years;

	[SerializeField]
	private Text _dimensionsX;

	[SerializeField]
	private Text _dimensionsY;

	private string _formatPower = "F1";

	private string _formatYield = "F1";

	private string _formatDimension = "F2";

	/// <summary>
	/// Grid counts from the last non-null matrix event, reused by every recompute that is not
	/// driven by a matrix event.
	/// </summary>
	private int _n;

	private int _m;

	private float _powerPerModule;

	private float _powerPerModuleMultiplier;

	private float _insolationValue;

	private float _insolationValueMultiplier;

	private Vector2 _moduleDimension;

	private Vector2 _moduleGapDimension;

	public float PowerPerModule
	{
		get
		{
			return _powerPerModule;
		}
		set
		{
			_powerPerModule = value;
			// Each setter recomputes at once, so assigning several properties in a row redraws
			// once per assignment.
			UpdateSet();
		}
	}

	public float PowerPerModuleMultiplier
	{
		get
		{
			return _powerPerModuleMultiplier;
		}
		set
		{
			_powerPerModuleMultiplier = value;
			UpdateSet();
		}
	}

	public float InsolationValue
	{
		get
		{
			return _insolationValue;
		}
		set
		{
			_insolationValue = value;
			UpdateSet();
		}
	}

	public float InsolationValueMultiplier
	{
		get
		{
			return _insolationValueMultiplier;
		}
		set
		{
			_insolationValueMultiplier = value;
			UpdateSet();
		}
	}

	public Vector2 ModuleDimension
	{
		get
		{
			return _moduleDimension;
		}
		set
		{
			_moduleDimension = value;
			UpdateSet();
		}
	}

	public Vector2 ModuleGapDimension
	{
		get
		{
			return _moduleGapDimension;
		}
		set
		{
			_moduleGapDimension = value;
			UpdateSet();
		}
	}

	public string FormatPower
	{
		get
		{
			return _formatPower;
		}
		set
		{
			_formatPower = value;
			UpdateSet();
		}
	}

	public string FormatYield
	{
		get
		{
			return _formatYield;
		}
		set
		{
			_formatYield = value;
			UpdateSet();
		}
	}

	public string FormatDimension
	{
		get
		{
			return _formatDimension;
		}
		set
		{
			_formatDimension = value;
			UpdateSet();
		}
	}

	private void Start()
	{
		if (SingletonCSharp<LocalisationManager>.Instance != null)
		{
			// Removing before adding keeps the handler from being registered twice on the
			// manager's event.
			SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
			SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;
			// Draws once right away with the current language, so the labels are filled before any
			// language change.
			HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
		}
	}

	private void OnDestroy()
	{
		if (SingletonCSharp<LocalisationManager>.Instance != null)
		{
			SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
		}
	}

	private void HandleLanguageChanged(LocalisationLanguage language)
	{
		Set(_n, _m);
	}

	public void UpdateSet()
	{
		Set(_n, _m);
	}

	/// <summary>
	/// A null event is ignored and leaves the cached counts and the labels as they were.
	/// </summary>
	public void HandleMatrixChanged(NxMMatrixConfigurator.MatrixChangedData data)
	{
		if (data != null)
		{
			_n = data.N;
			_m = data.M;
			Set(data.N, data.M);
		}
	}

	private void Set(int n, int m)
	{
		// Worked example: n = 3, m = 2 gives 6 modules. With PowerPerModule 0.4 and multiplier 1,
		// power is 2.4. With module width 1.0 and gap 0.02, width is 3 * 1.0 + 0.02 * 2 = 3.04,
		// because n modules have n - 1 gaps between them.
		int moduleQty = n * m;
		SetTextFormated(_power, PowerPerModule * PowerPerModuleMultiplier * moduleQty, _formatPower);
		SetTextFormated(_yield, PowerPerModule * PowerPerModuleMultiplier * moduleQty * InsolationValue * InsolationValueMultiplier, _formatYield);
		SetTextFormated(_dimensionsX, ModuleDimension.x * n + ModuleGapDimension.x * (n - 1), _formatDimension);
		SetTextFormated(_dimensionsY, ModuleDimension.y * m + ModuleGapDimension.y * (m - 1), _formatDimension);
		// Multiplies the annual yield by 30 and by 0.92. For example, an annual yield of 100 shows
		// 100 * 30 * 0.92 = 2760.
		SetTextFormated(_yield30years, PowerPerModule * PowerPerModuleMultiplier * moduleQty * InsolationValue * InsolationValueMultiplier * 30f * 0.92f, _formatYield);
	}

	private void SetTextFormated(Text text, float value, string format)
	{
		if (text != null)
		{
			// Uses the localisation helper with the active language when a manager exists.
			// Otherwise it falls back to float.ToString with the same format string, which follows
			// the thread's current culture.
			text.text = ((SingletonCSharp<LocalisationManager>.Instance != null) ? LocalisationHelper.FormatFloat(value, format, SingletonCSharp<LocalisationManager>.Instance.Language) : value.ToString(format));
		}
	}
}

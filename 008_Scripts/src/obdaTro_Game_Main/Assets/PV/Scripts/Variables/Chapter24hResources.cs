/*
 * Loads the per-region 24-hour CSV data listed in the 24h resource into a TimeValueModel and a
 * GraphAdapter. Start fetches the resource once, subscribes to region changes and runs the handler
 * for the current region. The handler clears six model properties, finds the region's CSV file and
 * parses it. It then turns each configured column into samples keyed by minutes. Generation and
 * consumption go to the model and, smoothed with a Gaussian kernel, to the graph, which is built
 * last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

[Serializable]
public class PairIntFloat : Pair<int, float> {
    /// <summary>
    /// Concrete serializable pair used for samples: Key holds minutes from the first row's day, and
    /// Value holds the column reading.
    /// </summary>
    public PairIntFloat(int u, float v) : base(u, v) { }
}

public class Chapter24hResources : MonoBehaviour {
    [SerializeField] private TimeValueModel _timeValueModel;
    [SerializeField] private GraphAdapter _graphAdapter;
    private RO24h _resource;

    void Start() {
        GetResource();

        if (RegionManager.Instance != null) {
            RegionManager.Instance.RegionChanged += HandleRegionChanged;
            HandleRegionChanged(RegionManager.Instance.Region);
        }
    }

    private void GetResource() {
        if (ResourceManager.Instance == null) {
            return;
        }

        ResourceSourceDefinition definition = ResourceObjectHelper.GetResourceDefinition24h();
        _resource = ResourceManager.Instance.GetSource<RO24h>(definition.ID);
    }

    private void HandleRegionChanged(Region region) {
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerGeneration, null);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerConsumption, null);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerFeedIn, null);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.Charge, null);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.TextIDs, null);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerHeatPumpConsumption, null);

        // The model was cleared above, so a missing region, resource or file leaves it empty
        // instead of holding the previous region's values.
        if (region == null || _resource == null) {
            return;
        }

        CSVResource csvResource = _resource.TimeModel;
        if (csvResource == null || DotNetHelper.NullOrEmpty(csvResource.Files)) {
            return;
        }

        // The first file entry whose Key equals the region ID is used.
        PairStringString filePathPair = Array.Find(csvResource.Files, x => x.Key == region.ID);
        if (filePathPair == null) {
            Debug.LogWarning("[Chapter24hResources.HandleRegionChanged] No CSV file for region. ID: " + region.ID);
            return;
        }

        string filePath = ResourceManager.GetResourceFilePath(filePathPair.Value);
        int firstRowIndex = csvResource.RowStart;
        int timeIndex = csvResource.ColumnTime;

        int filterRadius = csvResource.FilterRadius;

        CSVTable table = null;
        using (StreamReader csvStream = new StreamReader(filePath)) {
            table = ParseCSVHelper.ParseCSV(csvStream, true, firstRowIndex);
        }

        // The kernel is built from half the filter radius and the radius itself, for example 2 and
        // 4. The same kernel serves every smoothed column.
        float[] kernelGauss = ConvolutionHelper.GaussianKernel1D(filterRadius / 2f, filterRadius, true);
        PairIntFloat[] samples = null;

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnPowerGeneration);
        // FilterValues writes into the same PairIntFloat objects that were just passed to the
        // model.
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerGeneration, samples);
        samples = FilterValues(samples, kernelGauss);
        _graphAdapter.PowerGeneration = samples;

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnPowerConsumption);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerConsumption, samples);
        samples = FilterValues(samples, kernelGauss);
        _graphAdapter.PowerConsumption = samples;

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnPowerFeedIn);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerFeedIn, samples);

        // The graph's PowerFeedIn series comes from the battery power column, while the model's
        // PowerFeedIn property holds the feed-in column.
        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnPowerBattery);
        samples = FilterValues(samples, kernelGauss);
        _graphAdapter.PowerFeedIn = samples;

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnBatteryCharge);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.Charge, samples);

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnTextIDs);
        // Text ID cells are forward-filled so every sample carries the most recent ID.
        samples = FillValues(samples);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.TextIDs, samples);

        samples = GetCSVValues(table, firstRowIndex, timeIndex, csvResource.ColumnPowerHeatPumpConsumption);
        _timeValueModel.SetValues(TimeValueModel.PropertyName.PowerHeatPumpConsumption, samples);

        _graphAdapter.Build();
    }

    /// <summary>
    /// Each row becomes a pair of minutes since midnight of the first row's day and the column
    /// value, with empty cells as NaN, ordered by minute. Example: a first row on day 3 gives time0
    /// = 4320; a row on day 3 at 01:30 then gives 90, and one on day 4 at 00:15 gives 1455.
    /// </summary>
    private PairIntFloat[] GetCSVValues(CSVTable csvTable, int row, int columnDateTime, int columnValue) {
        List<List<object>> table = csvTable.Table;
        double time0 = ((DateTime)table[0][columnDateTime]).Day * 24 * 60;
        return table.Select(s => new {
                date = (DateTime)s[columnDateTime],
                value = s[columnValue] == null ? float.NaN : (float)s[columnValue]
            })
            .Select(s => new {
                minutes = s.date.Day * 24 * 60 + s.date.Hour * 60 + s.date.Minute - time0,
                s.value
            })
            .Select(s => new PairIntFloat(Mathf.RoundToInt((float)s.minutes), s.value))
            .OrderBy(p => p.Key)
            .ToArray();
    }

    /// <summary>
    /// Convolves the values with the kernel, writes the results back into the same sample objects
    /// and returns the same array.
    /// </summary>
    private PairIntFloat[] FilterValues(PairIntFloat[] samples, float[] kernel) {
        float[] values = samples.Select(s => s.Value).ToArray();
        float[] filteredValues = ConvolutionHelper.Filter(values, kernel, true);
        for (int i = 0; i < values.Length; i++) {
            samples[i].Value = filteredValues[i];
        }

        return samples;
    }

    /// <summary>
    /// Replaces each NaN with the last non-NaN value seen, starting from 0: NaN, 5, NaN, 7 becomes
    /// 0, 5, 5, 7.
    /// </summary>
    private PairIntFloat[] FillValues(PairIntFloat[] values) {
        float lastValidValue = 0;
        for (int i = 0; i < values.Length; i++) {
            if(!float.IsNaN(values[i].Value)) {
                lastValidValue = values[i].Value;
            }
            
            values[i].Value = lastValidValue;
        }

        return values;
    }
}

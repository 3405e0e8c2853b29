/*
 * Builds three graphs from the generation and consumption profiles (generation, consumption, and
 * their per-sample minimum) on one shared vertical scale, then passes the SVG string to the
 * display component; both arrays must be set and non-empty before Build.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// An adapter between the drag and drop graph model and the svg graphic.
/// </summary>
public class GraphAdapter : MonoBehaviour
{

    [SerializeField]
    private SVGGraphBuilder _graphGenerator;

    [SerializeField]
    private ResolutionIdependentSVG _svgGraphic;

    public PairIntFloat[] PowerGeneration { get; internal set; }

    public PairIntFloat[] PowerConsumption { get; internal set; }

    public PairIntFloat[] PowerFeedIn { get; internal set; }

    [ContextMenu("Rebuild")]
    internal void Build()
    {
        var maxHeight = Mathf.Max(PowerGeneration.Max(s => s.Value), PowerConsumption.Max(s => s.Value));

        // Pairs samples by position and keeps the generation key, so extra samples in the longer
        // array are dropped.
        var eigenverbrauch = PowerGeneration.Zip(PowerConsumption, (a, b) => new PairIntFloat(a.Key, Mathf.Min(a.Value, b.Value))).ToArray();

        SetGraphGeneratorParams(PowerGeneration, _graphGenerator.Graphs[0], maxHeight);
        SetGraphGeneratorParams(PowerConsumption, _graphGenerator.Graphs[1], maxHeight);
        SetGraphGeneratorParams(eigenverbrauch, _graphGenerator.Graphs[2], maxHeight);

        _svgGraphic.SvgImageString = _graphGenerator.CreateGraphSVG();
    }

    private void SetGraphGeneratorParams(PairIntFloat[] samples, SVGGraphBuilder.Graph graph, float maxValue)
    {
        graph.DefinitionArea = new Rect(0, 0, 1440, maxValue);

        // Appends the first sample shifted by 1440 so the curve spans the whole range, e.g. key 0
        // with value 5 adds (1440, 5).
        var first = new SVGGraphBuilder.Sample(samples[0]._key + 1440, samples[0]._value);
        graph.Samples = samples.Select(s => new SVGGraphBuilder.Sample(s.Key, s.Value)).Concat(new[] { first }).ToArray();
    }
}

/*
 * Reads a spawn selector from XML and checks its two kinds of rules, a fixed sequence that cycles
 * in order and weights given per level, along with switching between rules and parsing weight
 * lists.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

public class SpawnSelectorTests
{
    /// <summary>
    /// "Normal" cycles A, B, C; in "Special" each Probability attribute lists one weight per level,
    /// so X weighs 1 at level 0 and 0 at level 1, and Y the reverse.
    /// </summary>
    private const string XML =
        "<SpawnSelector CurrentSelectorRuleName=\"Normal\"><SelectorRuleList>" +
        "<SelectorRule Name=\"Normal\" MinDistanceCooldown=\"100\" MaxDistanceCooldown=\"250\"><PlatformSequenceList><SpawnSequenceList>" +
        "<StringArray><List><string>A</string><string>B</string><string>C</string></List></StringArray>" +
        "</SpawnSequenceList></PlatformSequenceList></SelectorRule>" +
        "<SelectorRule Name=\"Special\"><PlatformProbabilityConfig><Probabilities>" +
        "<ProbabilityData Value=\"X\" Probability=\"1, 0\" /><ProbabilityData Value=\"Y\" Probability=\"0,1\" />" +
        "</Probabilities></PlatformProbabilityConfig></SelectorRule>" +
        "</SelectorRuleList></SpawnSelector>";

    [Fact]
    public void Rules_read_from_xml_give_sequences_and_per_level_probabilities_and_change()
    {
        SpawnSelector pSelector = (SpawnSelector)new XmlSerializer(typeof(SpawnSelector)).Deserialize(new StringReader(XML));

        Assert.Equal(100, pSelector.CurrentSelectorRule.MinDistanceCooldown);
        Assert.Equal(250, pSelector.CurrentSelectorRule.MaxDistanceCooldown);
        // The fourth call wraps back to the start of the sequence.
        Assert.Equal(new[] { "A", "B", "C", "A" }, new[] { pSelector.GetNext(0), pSelector.GetNext(0), pSelector.GetNext(0), pSelector.GetNext(0) });
        // A sequence with none of its values available gives the default.
        pSelector.CurrentSelectorRule.PlatformSequenceList.SetAvailableValues(new System.Collections.Generic.List<string> { "Z" });
        Assert.Equal("Default", pSelector.GetNext(0));

        pSelector.ChangeRuleName("Special");
        Assert.Equal("Special", pSelector.CurrentSelectorRuleName);
        // With the other value weighted zero at each level, each level's pick is fixed, so every
        // one of the 20 draws must match.
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal("X", pSelector.GetNext(0));
            Assert.Equal("Y", pSelector.GetNext(1));
        }

        // Resetting returns to the rule named by CurrentSelectorRuleName in the XML.
        pSelector.ResetRuleName();
        Assert.Equal("Normal", pSelector.CurrentSelectorRuleName);
        Assert.True(pSelector.HasRuleWithName("Special"));
        Assert.False(pSelector.HasRuleWithName("Other"));
    }

    [Fact]
    public void Weights_parse_with_the_default_for_bad_entries()
    {
        // Spaces around entries are allowed and "x" takes the default 2; an empty string gives
        // null rather than an empty array.
        Assert.Equal(new[] { 1f, 0.5f, 2f }, StringArray.ParseToFloatArray("1, 0.5,x", 2f));
        Assert.Null(StringArray.ParseToFloatArray("", 1f));
    }
}

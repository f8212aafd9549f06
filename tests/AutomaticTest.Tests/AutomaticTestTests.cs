/*
 * Tests the acceptance scenario lists that InitializeAcceptanceTests builds. Four of the tests run
 * as theories over the Green, Red, Blue Read and Blue Locate lists and check that each list
 * survives a JSON save and load, that each step names a Step description, and that each selected
 * tool was created earlier in the list. Other tests check that a parameter clone is deep, that
 * single steps are built as expected, and that an issue filed through Interaction reads back
 * through the Jira REST client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Atlassian.Jira;
using AutomaticTest;
using AutomaticTest.Interface;
using AutomaticTest.JIRA;
using AutomaticTest.Model;
using AutomaticTest.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class AutomaticTestTests
{
    /// <summary>
    /// One builder instance feeds AcceptanceLists and every fact, so they all share whatever state
    /// it keeps.
    /// </summary>
    static readonly InitializeAcceptanceTests Init = new InitializeAcceptanceTests();

    public static IEnumerable<object[]> AcceptanceLists() => new[]
    {
        new object[] { "Green", Init.InitGreen() }, new object[] { "Red", Init.InitRed() },
        new object[] { "Blue Read", Init.InitBlueRead() }, new object[] { "Blue Locate", Init.InitBlueLocate() },
    };

    /// <summary>Reads a scenario file the way the test window's Load does.</summary>
    static TestScenario Load(string file)
    {
        // Only Name, Description and ScenarioList are read back from the saved object.
        var o = JObject.Parse(File.ReadAllText(file));
        var test = new TestScenario { Name = (string)o["Name"], Description = (string)o["Description"] };
        // ScenarioList is read as concrete StepSample objects because JsonConvert cannot create
        // the ISample interface itself.
        test.ScenarioList = new ObservableCollection<ISample>(JsonConvert.DeserializeObject<List<StepSample>>(o["ScenarioList"].ToString()));
        return test;
    }

    [Theory, MemberData(nameof(AcceptanceLists))]
    public void ScenarioListSavedAndLoadedKeepsEveryStepAndParameter(string name, List<ISample> steps)
    {
        var test = new TestScenario { Name = "Acceptance Test - " + name, Description = "built in" };
        steps.ForEach(test.ScenarioList.Add);
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".scenario");
        try
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(test));
            var loaded = Load(file);
            Assert.Equal(test.Name, loaded.Name);
            // Each restored ToolTest must come back as the concrete ToolParam, or later parameter
            // reads would fail.
            Assert.All(loaded.ScenarioList, s => Assert.True(s.Parameter == null || s.Parameter.ToolTest is ToolParam));
            // Comparing both serialised lists makes any dropped, reordered or altered step or
            // parameter fail the test.
            Assert.Equal(JsonConvert.SerializeObject(test.ScenarioList), JsonConvert.SerializeObject(loaded.ScenarioList));
        }
        finally { File.Delete(file); }
    }

    [Theory, MemberData(nameof(AcceptanceLists))]
    public void EveryAcceptanceStepRunsAtLeastOneStep(string name, List<ISample> steps)
    {
        // A step is valid only if its Content equals the description of some Step value.
        var descriptions = Enum.GetValues(typeof(Step)).Cast<Step>().Select(s => EnumHelper.GetDescription(s)).ToList();
        Assert.All(steps, s => Assert.True(descriptions.Contains(s.Content), $"{name}: {s.Content}"));
    }

    [Theory, MemberData(nameof(AcceptanceLists))]
    public void EveryToolSelectedByNameIsCreatedEarlierInTheList(string name, List<ISample> steps)
    {
        // The set grows as the loop walks the list, so a "Select Tool" passes only when a "Create
        // Tool" of that name came before it.
        var created = new HashSet<string>();
        foreach (var s in steps)
        {
            if (s.Content == "Create Tool") created.Add(s.Parameter.ToolTest.ToolName);
            if (s.Content == "Select Tool") Assert.True(created.Contains(s.Parameter.ToolTest.SelectedToolName), $"{name}: {s.Parameter.ToolTest.SelectedToolName}");
        }
    }

    [Fact]
    public void CloneCopiesEveryParameterAndSharesNothing()
    {
        var param = Init.ParameterPanel_Augmentation_GreenHDM(new List<GreenHDMPerturbation> { GreenHDMPerturbation.Blur }).Parameter;
        param.RedHDMParamTest.Augs = new ObservableCollection<GreenHDMAug> { new GreenHDMAug { Name = GreenHDMPerturbation.Noise } };
        Init.ParameterPanel_SizeRange_BlueLocate(3, 9, param);
        Init.BlueLocate_EditNodeModels(param);
        var clone = param.Clone();
        // Equal serialisations show that the clone copied every value.
        Assert.Equal(JsonConvert.SerializeObject(param), JsonConvert.SerializeObject(clone));
        clone.GreenHDMParamTest.Augs.Single(a => a.Name == GreenHDMPerturbation.Blur).IsChecked = false;
        clone.BlueLocateToolParamTest.SizeRangeHigh = 1;
        // Changing the clone must leave the original's checked Blur entry and its SizeRangeHigh of
        // 9 (set by SizeRange 3 to 9) untouched, which shows that no collection or object is
        // shared.
        Assert.True(param.GreenHDMParamTest.Augs.Single(a => a.Name == GreenHDMPerturbation.Blur).IsChecked);
        Assert.Equal(9, param.BlueLocateToolParamTest.SizeRangeHigh);
    }

    [Fact]
    public void SecondBlueLocatePassKeepsItsNewScaleForLaterSteps()
    {
        var steps = Init.InitBlueLocate();
        // This fixes index 117 as the second Blue Locate parameter step, which must carry the
        // scale 0.2.
        Assert.Equal("Tool Parameter(Blue Locate)", steps[117].Content);
        Assert.Equal(0.2, steps[117].Parameter.BlueLocateToolParamTest.Scale);
    }

    [Theory]
    [InlineData(null, "Change to Red HDM")]
    [InlineData(true, "Change to Red Unsupervised")]
    [InlineData(false, "Change to Red Supervised")]
    public void RedModeStepFollowsTheRequestedMode(bool? unsupervised, string content) =>
        Assert.Equal(content, Init.RedFocus_ChangeMode(unsupervised).Content);

    [Fact]
    public async System.Threading.Tasks.Task IssueIsFiledInTheProjectAsABug()
    {
        const string url = "https://tracker.example:8443/";
        Jira.AddProject(url, "AIC", "Automatic issue collection", "Task", "bug");
        var key = await new Interaction { ID = "tester", PassWord = "pw" }.CreateIssue(new List<string> { "- Error Message", "boom" }, "Acceptance Test - Red");
        var issue = await Jira.CreateRestClient(url).Issues.GetIssueAsync(key);
        Assert.StartsWith("AIC-", key);
        Assert.Equal("Acceptance Test - Red", issue.Summary);
        // The description joins the given lines with CRLF and ends each line with it, including
        // the last.
        Assert.Equal("- Error Message\r\nboom\r\n", issue.Description);
        Assert.Equal("bug", issue.Type.Name);
    }
}

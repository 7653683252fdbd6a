using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BRANELOR.Cyrarex.Wind.Components;
using BRANELOR.Cyrarex.Wind.Project;
using Xunit;

namespace BRANELOR.Cyrarex.Wind.Tests
{
    /// <summary>
    /// The parts of a Cyrarex Wind project file as WindProjectManager.OpenProject and SaveProject
    /// read and write them, and the keyword content their engines generate. (The project manager's
    /// own open, new and close, and SimulationData, show message boxes: WPF, which does not run
    /// here.)
    /// </summary>
    public class WindProjectTests
    {
        private const string Project = @"<CyrarexWindProject>
  <Environment><Component Name='Global Environment' Type='GlobalEnvironment' Version='1' Category='Environmental' Description='Site' /></Environment>
  <Structure>
    <Component Name='Rotor Blade' Type='Blade' Version='1' Category='Structural' Description='' />
    <Component Name='Nacelle' Type='Turbine' Version='1' Category='Structural' Description='' />
    <Component Name='Tower' Type='Tower' Version='1' Category='Structural' Description='' />
    <Component Name='Semi-Sub' Type='Floater' Version='1' Category='Structural' Description=''>
      <MooringAnchorPoints><AnchorPoint IsConnected='true' /><AnchorPoint IsConnected='false' /><AnchorPoint IsConnected='true' /></MooringAnchorPoints>
    </Component>
    <Component Name='Lines' Type='Mooring' Version='1' Category='Structural' Description='' />
    <Component Name='Old' Type='Sail' Version='1' Category='Structural' Description='' />
  </Structure>
  <Simulation Name='Sim 1'>
    <Component Name='Sea' Type='Wave' Version='1' Category='Environmental' Description=''>
      <RegularWaves><RegularWave><Amplitude>1.5</Amplitude><Period>10</Period><Direction>0</Direction><Phase>45</Phase></RegularWave></RegularWaves>
      <JonswapWaves><JonswapWave><Hs>4</Hs><Tp>12</Tp><Peakedness>3.3</Peakedness><MaxFrequencyIncrement>0.01</MaxFrequencyIncrement><CutOffFrequency>0.5</CutOffFrequency><NumberOfHarmonics>100</NumberOfHarmonics><NumberOfWaveDirections>5</NumberOfWaveDirections><DominantDirection>30</DominantDirection><WaveSpreadingExponent>2</WaveSpreadingExponent></JonswapWave></JonswapWaves>
    </Component>
    <Component Name='Breeze' Type='Wind' Version='1' Category='Environmental' Description=''><WindSpeed>12</WindSpeed><ShearExponent>0.14</ShearExponent></Component>
  </Simulation>
</CyrarexWindProject>";

        [Fact]
        public void AProjectFilesEnvironmentStructureAndSimulationComponentsLoadAndSaveAgain()
        {
            var root = XElement.Parse(Project);

            var environment = new EnvironmentData();
            environment.Load(root.Element("Environment").Element("Component"));
            Assert.Equal("Site", environment.Description);

            var structure = new StructureData();
            structure.Load(root.Element("Structure"));
            // The component of an unknown type is skipped.
            Assert.Equal(new[] { ComponentTypes.Blade, ComponentTypes.Turbine, ComponentTypes.Tower, ComponentTypes.Floater, ComponentTypes.Mooring },
                structure.Children.Select(c => c.ComponentType).ToArray());
            Assert.Equal("Rotor Blade", structure.Children[0].Name);
            Assert.Equal(new[] { true, false, true }, ((SemiSubFloaterData)structure.Children[3]).MooringAnchorPoints.Select(p => p.IsConnected));
            Assert.False(structure.IsDirty);
            List<string> missing;
            Assert.True(structure.IsComplete(out missing));

            var simulation = root.Element("Simulation").Elements("Component").Select(ComponentFactory.LoadComponentData).ToList();
            var wave = (WaveData)simulation[0];
            Assert.Equal(1.5, wave.RegularWaves.Single().Amplitude);
            Assert.Equal(100, wave.JonswapWaves.Single().NumberOfHarmonics);
            Assert.Equal(12, ((WindData)simulation[1]).WindSpeed);

            // Saved as loaded (the unknown component is gone).
            var saved = structure.Save();
            root.Element("Structure").Elements("Component").Last().Remove();
            Assert.True(XNode.DeepEquals(Normalize(root.Element("Structure")), Normalize(saved)));
            Assert.True(XNode.DeepEquals(Normalize(root.Element("Simulation").Elements("Component").First()), Normalize(wave.Save())));
            Assert.Equal("Site", (string)environment.Save().Attribute("Description"));
        }

        [Fact]
        public void AComponentOfAnotherCategoryKeepsItsDefaultsAndAnIncompleteStructureNamesWhatIsMissing()
        {
            var structure = new StructureData();
            structure.Load(XElement.Parse(@"<Structure>
                <Component Name='Blade A' Type='Blade' Version='1' Category='Environmental' Description='' />
                <Component Name='Tower A' Type='Tower' Version='1' Category='Structural' Description='' />
              </Structure>"));

            Assert.Equal("New Blade", structure.Children[0].Name);
            Assert.Equal("Tower A", structure.Children[1].Name);
            List<string> missing;
            Assert.False(structure.IsComplete(out missing));
            Assert.Equal(new[] { "Turbine", "Floater", "Mooring" }, missing);
        }

        [Fact]
        public void TheWaveAndWindEnginesWriteTheirLoadCaseKeywordsForTheDynamicAnalysisOnce()
        {
            var components = XElement.Parse(Project).Element("Simulation").Elements("Component").Select(ComponentFactory.LoadComponentData).ToList();
            var content = new List<ContentBlockDescriptor>();
            foreach (var engine in components.Select(ComponentFactory.CreateComponentEngine).ToList())
            {
                engine.GenerateKeywordContent(content);
                engine.GenerateKeywordContent(content);
                Assert.Equal(GenerationStates.Complete, engine.GenerationState);
            }

            Assert.Equal(new[] { "WAVE-REGULAR", "WAVE-JONSWAP", "AERODYN DRIVER" }, content.Select(c => c.KeywordName));
            Assert.All(content, c => Assert.Equal("LOAD CASE", c.SectionName));
            Assert.All(content, c => Assert.True(c.IsAnalysisType(AnalysisTypes.Dynamic) && !c.IsAnalysisType(AnalysisTypes.InitialStatic) && !c.IsAnalysisType(AnalysisTypes.QuasiStatic)));
            Assert.Equal(new[] { " <1.5 m>, <10 s>, <0 deg>, <45 deg>" }, content[0].Content);
            Assert.Equal(new[] { " FREQUENCY=AREA, SPEC=HSTPGAMMA", " <4 m>, <12 s>, 3.3, <0.01 Hz>, <0.5 Hz>, 100, 5, <30 deg>, 2" }, content[1].Content);
            Assert.Equal(new[] { " WIND SPEED=<12 m/s>", " SHEAR EXPONENT=0.14" }, content[2].Content);
            Assert.Equal(ComponentTypes.Wind, content[2].ComponentType);

            // A block of an unknown section, or of a keyword its section does not have, names neither.
            Assert.Null(new ContentBlockDescriptor("NO SUCH SECTION", "TIME").SectionName);
            var block = new ContentBlockDescriptor("LOAD CASE", "NO SUCH KEYWORD");
            Assert.Equal("LOAD CASE", block.SectionName);
            Assert.Null(block.KeywordName);
            Assert.True(block.IsEmpty);
        }

        private static XElement Normalize(XElement element)
        {
            var copy = new XElement(element);
            foreach (var e in copy.DescendantsAndSelf())
                e.ReplaceAttributes(e.Attributes().OrderBy(a => a.Name.LocalName).ToList());
            return copy;
        }
    }
}

/*
 * Central switch that maps a ComponentTypes value to its data class, and a data object to its view
 * model and engine. LoadComponentData is the XML entry point: it reads the Type attribute, creates
 * a fresh data object through CreateComponentData, then hands the element to that object's Load.
 * Each method answers null rather than throwing when its input cannot be mapped, so callers have
 * to check the result.
 */
using System;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public static class ComponentFactory
    {
        public static BaseComponentData CreateComponentData(ComponentTypes type)
        {
            // Any type without a case here, Undefined included, falls through to null.
            // SolutionParameters gets no name here and keeps whatever its own constructor sets.
            switch (type)
            {
                case ComponentTypes.Current : return new CurrentData() { Name = "New Current" };
                case ComponentTypes.Wave : return new WaveData() { Name = "New Wave" };
                case ComponentTypes.Wind : return new WindData() { Name = "New Wind" };
                case ComponentTypes.Aerofoil : return new AerofoilData() { Name = "New Aerofoil"};
                case ComponentTypes.Blade : return new BladeData() { Name = "New Blade" };
                case ComponentTypes.Turbine : return new TurbineData() { Name = "New Turbine" };
                case ComponentTypes.Tower : return new TowerData() { Name = "New Tower" };
                case ComponentTypes.Floater : return new SemiSubFloaterData() { Name = "New Floater" };
                case ComponentTypes.Mooring : return new MooringData() { Name = "New Mooring" };
                case ComponentTypes.SolutionParameters : return new SolutionParametersData();
                case ComponentTypes.Undefined : return null;
                default: return null;
            }
        }

        /// <summary>
        /// Example: &lt;Component Type="Wind"&gt; parses to ComponentTypes.Wind, yields a new
        /// WindData, and that object's Load then receives the whole element.
        /// </summary>
        public static BaseComponentData LoadComponentData(XElement element)
        {
            if (element == null) return null;
            // The string converts to an XName with no namespace, so the element must be named
            // exactly Component and carry no namespace.
            if (element.Name != "Component") return null;
            var attribute = element.Attribute("Type");
            if (attribute == null) return null;
            ComponentTypes type;
            // Enum.TryParse is case-sensitive here and also accepts numeric text. A parsed value
            // with no case in CreateComponentData still ends as null on the next lines.
            if (!Enum.TryParse(attribute.Value, out type)) return null;
            var comp = CreateComponentData(type);
            if (comp == null) return null;
            comp.Load(element);
            return comp;
        }

        public static BaseComponentView CreateComponentView(BaseComponentData componentData)
        {
            if (componentData == null) return null;
            // Dispatch follows the reported ComponentType. The as cast passes null to the view
            // model constructor if the object's class does not match that type.
            switch (componentData.ComponentType)
            {                
                case ComponentTypes.Current : return new CurrentViewVM(componentData as CurrentData);
                case ComponentTypes.Wave : return new WaveViewVM(componentData as WaveData);
                case ComponentTypes.Wind : return new WindViewVM(componentData as WindData);
                case ComponentTypes.GlobalEnvironment : return new EnvironmentViewVM(componentData as EnvironmentData);
                case ComponentTypes.SolutionParameters : return new SolutionParametersViewVM(componentData as SolutionParametersData);
                case ComponentTypes.Aerofoil : return new AerofoilViewVM(componentData as AerofoilData);
                case ComponentTypes.Blade : return new BladeViewVM(componentData as BladeData);
                case ComponentTypes.Turbine : return new TurbineViewVM(componentData as TurbineData);
                case ComponentTypes.Tower : return new TowerViewVM(componentData as TowerData);
                case ComponentTypes.Floater : return new SemiSubFloaterViewVM(componentData as SemiSubFloaterData);
                case ComponentTypes.Mooring : return new MooringViewVM(componentData as MooringData);
                case ComponentTypes.Undefined : return null;
                default: return null;  
            }
        }

        public static BaseComponentEngine CreateComponentEngine(BaseComponentData componentData)
        {
            if (componentData == null) return null;
            // Same dispatch for engines. A type with no case here returns null, so that component
            // yields no engine.
            switch (componentData.ComponentType)
            {
                case ComponentTypes.Current : return new CurrentEngine(componentData as CurrentData);
                case ComponentTypes.Wave : return new WaveEngine(componentData as WaveData);
                case ComponentTypes.Wind : return new WindEngine(componentData as WindData);
                case ComponentTypes.GlobalEnvironment: return new EnvironmentEngine(componentData as EnvironmentData);
                case ComponentTypes.Aerofoil : return new AerofoilEngine(componentData as AerofoilData);
                case ComponentTypes.Blade : return new BladeEngine(componentData as BladeData);
                case ComponentTypes.Turbine : return new TurbineEngine(componentData as TurbineData);
                case ComponentTypes.Tower : return new TowerEngine(componentData as TowerData);
                case ComponentTypes.Floater : return new SemiSubFloaterEngine(componentData as SemiSubFloaterData);
                case ComponentTypes.SolutionParameters : return new SolutionParametersEngine(componentData as SolutionParametersData);
                case  ComponentTypes.Undefined : return null;
                default : return null;
            }
        }
    }
}

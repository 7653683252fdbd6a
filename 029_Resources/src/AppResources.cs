/*
 * Loads XAML resource dictionaries embedded in this assembly. GetDictionaryFiles builds a
 * resource-name prefix from the assembly name, the dictionary type and an optional subfolder,
 * stores it in _dictPath, and returns the matching .xaml names with that prefix removed.
 * GetResourceDictionary reuses the stored prefix, so GetDictionaryFiles must be called first. Any
 * type other than "Common_Styles" also fills DictionaryTypeList from a list dictionary in the
 * assembly.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Resources
{
   public class AppResources
   {
      private readonly string _dictType;
      private string _dictPath;

      public AppResources()
      {

      }
      
      public AppResources(string dictType)
      {
         _dictType = dictType;
         if (!dictType.Equals("Common_Styles"))
            BuildDictionaryTypesList();
         
      }

      public ObservableCollection<DictList> DictionaryTypeList { get; private set; }

      public ResourceDictionary GetResourceDictionary(string dictFileName)
      {
         var assembly = Assembly.GetAssembly(typeof(AppResources));
         // If GetDictionaryFiles has not run, _dictPath is null, Format treats it as empty, and
         // the name begins with a bare dot.
         var path = string.Format("{0}.{1}", _dictPath, dictFileName);
         Stream stream = assembly.GetManifestResourceStream(path);
         return (ResourceDictionary)XamlReader.Load(stream);
      }


      public string[] GetDictionaryFiles(string dictSubFolder)
      {
         var assembly = Assembly.GetExecutingAssembly();
         
         if (!string.IsNullOrEmpty(dictSubFolder))
         _dictPath = string.Format("{0}.{1}_{2}", assembly.GetName().Name, _dictType, dictSubFolder);
         else
         _dictPath = string.Format("{0}.{1}", assembly.GetName().Name, _dictType);

         var themes = (from r in assembly.GetManifestResourceNames()
                       where r.StartsWith(_dictPath) && r.EndsWith(".xaml")
                       select r.Substring(_dictPath.Length + 1)).ToArray();               

         return (themes);

      }

      private void BuildDictionaryTypesList()
      {
         DictionaryTypeList = new ObservableCollection<DictList>();

         var dictList = new ResourceDictionary();
         dictList.Source = new Uri("pack://application:,,,/Resources;component/" + _dictType + "_List.xaml");

         // Each key/value pair of the list dictionary becomes one name/description entry.
         foreach(System.Collections.DictionaryEntry de in dictList)
         {
            DictionaryTypeList.Add(new DictList(de.Key.ToString(), 
               de.Value.ToString()));
         }
      }

   }
}

/*
 * Holds one name and its description, as read from a dictionary-type list.
 */
namespace Resources
{
   public class DictList
   {
      public string DictName { get; set; }
      public string DictDescription { get; set; }

      public DictList(string dictName, string dictDescription)
      {
         DictName = dictName;
         DictDescription = dictDescription;
      }
   }
}

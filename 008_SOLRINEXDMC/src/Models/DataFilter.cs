/*
 * Holds two row titles and two display flags; the empty constructor leaves them at defaults.
 */
namespace SOLRINEX.DMC.Models
{
   public class DataFilter
   {
      public string FirstRowTitle { get; set; }
      public string SecondRowTitle { get; set; }
      public bool ShowFleetSelection { get; set; }
      public bool ShowHierarchy { get; set; }

      public DataFilter()
      {
         
      }
   }
}

/*
 * Declares DMLWrapper, a model class with no members or behavior.
 */
namespace SOLRINEX.DMC.Models
{
   public class DMLWrapper
   {
   }
}


/*
 * Registers the NONE ability type with all base defaults unchanged.
 */
namespace President.Models
{
    [SubClass(AreaAbilityType.NONE)]
    public class NoneAreaAbilityModel : AreaAbilityModel
    {
    }
}

/*
 * Declares PRIVATOManage, a public class with no members.
 */
namespace PRIVATO
{
    public class PRIVATOManage
    {
    }
}

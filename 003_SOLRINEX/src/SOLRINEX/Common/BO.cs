namespace SOLRINEX.Common.BO
{
}

public class ss_ParserCsv
{
}

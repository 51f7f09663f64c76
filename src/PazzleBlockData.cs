public class PazzleBlockData
{
}

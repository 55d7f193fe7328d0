namespace HRISv2.Models.Common
{
    /// <summary>
    /// Wraps one value as a JSON body: {"value": ...}.
    /// </summary>
    public class y<T>
    {
        public T value { get; set; }

        public y(T value)
        {
            this.value = value;
        }
    }
}

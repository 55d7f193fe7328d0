namespace HRISv2.Models.Common
{
    /// <summary>
    /// Wraps one value as a JSON body: {"value": ...}.
    /// </summary>
    public class ValueBody<T>
    {
        public T value { get; set; }

        public ValueBody(T value)
        {
            this.value = value;
        }
    }
}

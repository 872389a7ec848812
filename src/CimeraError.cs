namespace ZalvaRen.CimeraLoader.Common
{
    /// <summary>
    /// A coded log message: its code, fixed message, detail text, severity and state.
    /// </summary>
    public class CimeraError
    {
        public CimeraError()
        {
        }

        public CimeraError(string rstrCode, string rstrMessage, string rstrDetail, int rintSeverity, int rintState)
        {
            Code = rstrCode;
            Message = rstrMessage;
            Detail = rstrDetail;
            Severity = rintSeverity;
            State = rintState;
        }

        public string Code { get; private set; }

        public string Message { get; private set; }

        public string Detail { get; private set; }

        public int Severity { get; private set; }

        public int State { get; private set; }
    }
}

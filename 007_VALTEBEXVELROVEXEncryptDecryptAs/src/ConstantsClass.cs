namespace VALTEBEX.VELROVEX.EncryptDecrypt.Assembly
{
    /// <summary>
    /// This public class contains constant values that are either used within the class or by the consumer of
    /// this assembly.
    /// </summary>
    public static class ConstantsClass
    {
        /// <summary>
        /// The defined constant that would be used to denote the Rijndael algorithm. Callers of Encrypt()
        /// will pass this constant in the AlgoName parameter.
        /// </summary>
        public const string RNDLALGO = "RNDL";
        /// <summary>
        /// Defined key used by this assembly to do the encryption.
        /// </summary>
        public const string DEFAULT_KEY = "DEFAULT-KEY-PLACEHOLDER";
        /// <summary>
        /// Buffer length when reading the input file for processing.
        /// </summary>
        public const int BUFFER_LENGTH = 4096;
        /// <summary>
        /// Constant denoting Encrypt Operation.
        /// </summary>
        public const string ENCRYPT_OP = "Encrypt";
        /// <summary>
        /// Constant denoting Decrypt Operation.
        /// </summary>
        public const string DECRYPT_OP = "Decrypt";
        /// <summary>
        /// Byte size of the password
        /// </summary>
        public const int PWD_BYTE_SIZE = 128;
        /// <summary>
        /// Defines the SUCCESS status value for the method.
        /// </summary>
        public const int STATUS_SUCCESS = 1;
        /// <summary>
        /// Defines the FAIL status value for the method.
        /// </summary>
        public const int STATUS_FAIL = 0;
        //Error Codes returned by the method.
        /// <summary>
        /// Error Code returned when the method cant find the input file.
        /// </summary>
        public const int FILE_NOT_FOUND_ERROR = 1001;
        /// <summary>
        /// Error Code returned when the method finds the output file to be read only.
        /// </summary>
        public const int FILE_READONLY_ERROR = 1002;
        /// <summary>
        /// Method returns this error code when any encryption errors occur like algorithm exceptions.
        /// </summary>
        public const int ENCRYPTION_FAIL = 1003;
        /// <summary>
        /// Method returns this error code when any decryption errors occur like algorithm exceptions.
        /// </summary>
        public const int DECRYPTION_FAIL = 1004;
    }
}

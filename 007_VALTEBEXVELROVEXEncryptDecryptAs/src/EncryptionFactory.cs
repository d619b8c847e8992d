using System;

namespace VALTEBEX.VELROVEX.EncryptDecrypt.Assembly
{
    /// <summary>
    /// This class implement Factory Pattern. Based on the algorithm, this class instantiates the concrete
    /// implementation of that algorithm. Currently only Rijndael is present but additional algorithms can be added
    /// by simply creating a new concrete implementation of transformation and instantiating it in the below method
    /// based on the algorithm name passed. Note that every transformation class must use the ICryptoProcessor
    /// interface so that the GetCryptoAlgorithmObj can return the correct instance as expected.
    /// </summary>
    public class EncryptionFactory
    {
        /// <summary>
        /// The method creates instance of the transformation class based on the input algorithm string.
        /// </summary>
        /// <param name="AlgoName">The name of the algorithm that is used to decide which class
        /// instantiation is needed.</param>
        /// <returns>Instance of the transformation class if a valid algorithm has been supplied</returns>
        public static ICryptoProcessor getCryptoAlgorithmObj(String AlgoName)
        {
            //Only support for Rijndael algorithm for now.
            if (AlgoName == ConstantsClass.RNDLALGO)
            {
                // Only the constant RNDLALGO is matched, and the comparison is case-sensitive. New
                // algorithms get their own branch here, returning a class that implements
                // ICryptoProcessor.
                return new RijndaelAlgoImplement();
            }
            else
            {
                // Any other name, including null, also gets the Rijndael implementation, so this
                // method never returns null.
                return new RijndaelAlgoImplement();
            }
        }
    }
}

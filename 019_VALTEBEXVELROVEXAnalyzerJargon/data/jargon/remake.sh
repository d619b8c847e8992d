#!/bin/sh
# Remakes the .enc files from their plain sources with the project's own 007 Rijndael Encrypt and its default key
# (the key the analyzer reads when app setting EncryptDecrypKey is not set). Run here after building 007.
DLL=../../../007_VALTEBEXVELROVEXEncryptDecryptAs/bin/Debug/VALTEBEX.VELROVEX.EncryptDecrypt.Assembly.dll
for f in jargon stopword special; do
  [ -f $f.txt ] && csharp -r:$DLL -e "VALTEBEX.VELROVEX.EncryptDecrypt.Assembly.EncryptionFactory.getCryptoAlgorithmObj(\"RNDL\").Encrypt(\"$f.txt\", \"$f.enc\", null);"
done

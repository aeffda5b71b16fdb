/*
 * Saves, loads and deletes Texture2D images as single files in a directory. The stored file name
 * can optionally be hashed, and the file contents optionally AES/Rijndael-encrypted. SaveFile
 * encodes the texture as JPG or PNG, optionally encrypts it, and hands back a password that
 * LoadFile later needs to decrypt the same file. Each public operation resets and then records its
 * outcome in errorType; any exception is caught and reported as UNKNOWN instead of being thrown.
 * The crypto work goes through the ICryptography interface, with CryptographyDef as the built-in
 * implementation.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// One instance fixes whether names and data are encrypted, so a file must be loaded or deleted
    /// through an instance built with the same flags and cryptography as the one that saved it.
    /// </summary>
    public sealed class RoomTextureIO
    {
        /// <summary>
        /// 暗号化モジュール
        /// </summary>
        public interface ICryptography
        {
            /// <summary>
            /// 文字列からハッシュコード生成
            /// </summary>
            /// <param name="str"></param>
            /// <returns></returns>
            string StringToHash(string str);

            /// <summary>
            /// データ暗号化
            /// </summary>
            /// <param name="originData">元データ</param>
            /// <param name="password">暗号パスコード</param>
            /// <returns></returns>
            byte[] Encrypt(byte[] originData, out string password);

            /// <summary>
            /// データ複合化
            /// </summary>
            /// <param name="encryptData">元データ(暗号化されている)</param>
            /// <param name="password">暗号パスコード</param>
            /// <returns></returns>
            byte[] Decrypt(byte[] encryptData, string password);
        }


        /// <summary>
        /// Each Encrypt call produces a new random key and IV and returns them packed as the
        /// password, so every saved file has its own password.
        /// </summary>
        public class CryptographyDef : ICryptography
        {
            /// <summary>
            /// Sizes are in bits: 128 gives a 16-byte key and a 16-byte IV, which is what Decrypt
            /// expects when it splits the password.
            /// </summary>
            public const int KEYSIZE_DEFAULT = 128;
            public const int BLOCKSIZE_DEFAULT = 128;

            private int _keySize;
            private int _blockSize;

            public CryptographyDef(int keySize = KEYSIZE_DEFAULT, int blockSize = BLOCKSIZE_DEFAULT)
            {
                _keySize = keySize;
                _blockSize = blockSize;
            }

            /// <summary>
            /// LoadFile and DeleteFile find a file written by SaveFile only if
            /// GenCryptoAssetFileName returns the same name for the same input.
            /// </summary>
            public string StringToHash(string str)
            {
                return Cute.AssetHandle.GenCryptoAssetFileName(str);
            }

            /// <summary>
            /// Generates a fresh key and IV and returns their concatenation, key first, as a Base64
            /// password. With the defaults that is 16 + 16 = 32 bytes, which gives a 44-character
            /// string. The password is the only way to decrypt the result.
            /// </summary>
            public byte[] Encrypt(byte[] originData, out string password)
            {
                byte[] data = null;

                password = null;
                using (RijndaelManaged managed = new RijndaelManaged())
                {
                    managed.KeySize = _keySize;
                    managed.BlockSize = _blockSize;
                    managed.Mode = System.Security.Cryptography.CipherMode.CBC;
                    // With zero padding the ciphertext is rounded up to a whole block. For
                    // example, 100 input bytes become 112 bytes, and the filler zeros are not
                    // removed again on decryption.
                    managed.Padding = System.Security.Cryptography.PaddingMode.Zeros;

                    managed.GenerateIV();
                    managed.GenerateKey();

                    byte[] keydata = new byte[managed.Key.Length + managed.IV.Length];
                    managed.Key.CopyTo(keydata, 0);
                    managed.IV.CopyTo(keydata, managed.Key.Length);
                    password = Convert.ToBase64String(keydata);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (ICryptoTransform encryptor = managed.CreateEncryptor(managed.Key, managed.IV))
                        {
                            using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                            {
                                cs.Write(originData, 0, originData.Length);
                                // FlushFinalBlock writes the padded last block into the
                                // MemoryStream; reading ms before this would lose the final bytes.
                                cs.FlushFinalBlock();
                                data = ms.ToArray();
                            }
                        }
                    }
                }
                return data;
            }

            /// <summary>
            /// Expects a password produced by Encrypt on an instance with the same key and block
            /// sizes; a shorter password makes Array.Copy throw.
            /// </summary>
            public byte[] Decrypt(byte[] encryptData, string password)
            {
                byte[] keyData = Convert.FromBase64String(password);

                // The key length is taken from the key size and the IV length from the block
                // size, so this split matches Encrypt.
                int length = _keySize / 8;
                int ivLength = _blockSize / 8;
                byte[] key = new byte[length];
                byte[] iv = new byte[ivLength];
                Array.Copy(keyData, 0, key, 0, length);
                Array.Copy(keyData, length, iv, 0, ivLength);

                byte[] data = null;
                using (RijndaelManaged managed = new RijndaelManaged())
                {
                    managed.KeySize = this._keySize;
                    managed.BlockSize = this._blockSize;
                    managed.Mode = System.Security.Cryptography.CipherMode.CBC;
                    managed.Padding = System.Security.Cryptography.PaddingMode.Zeros;

                    managed.Key = key;
                    managed.IV = iv;
                    using (ICryptoTransform decryptor = managed.CreateDecryptor(managed.Key, managed.IV))
                    {
                        // Decrypts the whole buffer in one call. Because of zero padding, the
                        // output keeps the padded length: the 112-byte example decrypts to 112
                        // bytes, the original 100 followed by 12 zeros.
                        data = decryptor.TransformFinalBlock(encryptData, 0, encryptData.Length);
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// Negative values are failures; SUCCESS is set after a completed operation, and NONE marks
        /// an operation that has just started.
        /// </summary>
        public enum eErrorType
        {
            NONE = 0,
            SUCCESS = 1,
            RUN = 2,
            UNKNOWN = -1,
            ERROR = -2,
            ERROR_NOT_DIR = -3,
            ERROR_NOT_FILE = -4,
            ERROR_INVALID_TEXTURE = -5,
        }

        public enum eTextureType
        {
            Jpg = 0,
            Png = 1,
        }

        /// <summary>
        /// Quality is passed only to EncodeToJPG; PNG output ignores it. It defaults to 70.
        /// </summary>
        public class TextureData
        {
            public eTextureType type;
            public int quality;

            public TextureData(eTextureType type, int quality = 70)
            {
                this.type = type;
                this.quality = quality;
            }
        }

        /// <summary>
        /// Kept apart so that names can be hashed while data stays plain, or the reverse.
        /// </summary>
        private bool _isFileNameCrypto;
        private bool _isDataCrypto;

        private ICryptography _cryptograph;
        private eErrorType _errorType;

        /// <summary>
        /// A default CryptographyDef is created only when one of the flags is on. With both flags
        /// off, _cryptograph stays null, which is consistent because the helpers touch it only when
        /// a flag is set.
        /// </summary>
        public RoomTextureIO(bool isFileNameCrypto, bool isDataCrypto, ICryptography cryptograph = null)
        {
            _isFileNameCrypto = isFileNameCrypto;
            _isDataCrypto = isDataCrypto;
            if (cryptograph == null)
            {
                if (_isFileNameCrypto || _isDataCrypto)
                {
                    _cryptograph = new CryptographyDef();
                }
            }
            else
            {
                _cryptograph = cryptograph;
            }
        }

        /// <summary>
        /// Holds the outcome of the most recent SaveFile, LoadFile or DeleteFile call on this
        /// instance.
        /// </summary>
        public eErrorType errorType
        {
            get { return _errorType; }
        }

        public void ResetError()
        {
            _errorType = eErrorType.NONE;
        }

        /// <summary>
        /// Writes the encoded texture to dirPath/name. The directory must already exist; it is not
        /// created. The password is non-null only when data encryption is on, and the caller must
        /// keep it for LoadFile.
        /// </summary>
        public bool SaveFile(string dirPath, string fileName, TextureData textureData, Texture2D saveTexture, out string password)
        {
            _errorType = eErrorType.NONE;
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    password = null;
                    _errorType = eErrorType.ERROR_NOT_DIR;
                    return false;
                }

                StringBuilder packPath = new StringBuilder(128);
                packPath.Append(dirPath);
                packPath.Append("/");
                // The same name transformation is repeated in LoadFile and DeleteFile, so all
                // three calls resolve to the same path.
                packPath.Append(CreateCryptoFileName(fileName, _isFileNameCrypto));
                string path = packPath.ToString();

                byte[] data = this.GetTextureToBytes(saveTexture, textureData);
                
                byte[] encryptData = Encrypt(data, _isDataCrypto, out password);
            
                // FileMode.Create replaces any existing file with the same name.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(encryptData, 0, encryptData.Length);
                }
                _errorType = eErrorType.SUCCESS;
                return true;
            }
            catch
            {
                // Failures from encoding, encryption or file writing all end here, with a null
                // password and UNKNOWN.
                password = null;
                _errorType = eErrorType.UNKNOWN;
                return false;
            }
        }

        /// <summary>
        /// Reads the file, decrypts it with password when data encryption is on, and decodes it
        /// into a new texture. It returns true with SUCCESS even when the bytes cannot be decoded
        /// or the image size differs from width × height. In that case loadTexture is null, so
        /// callers must check it as well as the return value.
        /// </summary>
        public bool LoadFile(string dirPath, string fileName, string password, TextureData textureData, int width, int height, out Texture2D loadTexture)
        {
            _errorType = eErrorType.NONE;
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    loadTexture = null;
                    _errorType = eErrorType.ERROR_NOT_DIR;
                    return false;
                }

                StringBuilder packPath = new StringBuilder(128);
                packPath.Append(dirPath);
                packPath.Append("/");
                packPath.Append(CreateCryptoFileName(fileName, _isFileNameCrypto));
                string path = packPath.ToString();

                if (!File.Exists(path))
                {
                    loadTexture = null;
                    _errorType = eErrorType.ERROR_NOT_FILE;
                    return false;
                }

                byte[] encryptData = null;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    encryptData = new byte[fs.Length];
                    // The whole file is read into one buffer sized to the file length.
                    fs.Read(encryptData, 0, encryptData.Length);
                }

                byte[] data = null;

                data = this.Decrypt(encryptData, this._isDataCrypto, password);

                // LoadImage replaces this texture's size and format with those of the decoded
                // image, so the width and height check below compares the stored image against the
                // requested size.
                Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                if (!tex.LoadImage(data))
                {
                    tex = null;
                    //ファイル取得はしているが不正なサイズの場合(テクスチャ生成に失敗したと思われる為)
                }
                else
                {
                    if (tex.width != width || tex.height != height)
                    {
                        //フォーマットがおかしい
                        tex = null;
                    }
                }
                // Both image-rejection paths above still reach this point, so SUCCESS here does
                // not mean a texture was produced.
                loadTexture = tex;
                _errorType = eErrorType.SUCCESS;
                return true;
            }
            catch
            {
                loadTexture = null;
                _errorType = eErrorType.UNKNOWN;
                return false;
            }
        }

        /// <summary>
        /// Removing a file that is already gone counts as success, whether the directory or only
        /// the file is missing.
        /// </summary>
        public bool DeleteFile(string dirPath, string fileName)
        {
            _errorType = eErrorType.NONE;
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    _errorType = eErrorType.SUCCESS;
                    return true;
                }

                StringBuilder packPath = new StringBuilder(128);
                packPath.Append(dirPath);
                packPath.Append("/");
                packPath.Append(CreateCryptoFileName(fileName, _isFileNameCrypto));
                string path = packPath.ToString();

                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                _errorType = eErrorType.SUCCESS;
                return true;
            }
            catch
            {
                _errorType = eErrorType.UNKNOWN;
                return false;
            }
        }

        /// <summary>
        /// Hashes the name only when isCrypto is set; otherwise the caller's name is used as the
        /// file name.
        /// </summary>
        private string CreateCryptoFileName(string fileName, bool isCrypto)
        {
            if (isCrypto)
            {
                return this._cryptograph.StringToHash(fileName);
            }
            else
            {
                return fileName;
            }
        }

        /// <summary>
        /// With encryption off, the input array itself is returned and the password is null.
        /// </summary>
        private byte[] Encrypt(byte[] originData, bool isCrypto, out string password)
        {
            if (isCrypto)
            {
                return this._cryptograph.Encrypt(originData, out password);
            }
            else
            {
                password = null;
                return originData;
            }
        }

        /// <summary>
        /// With encryption off, the password argument is ignored and the bytes are returned as
        /// read.
        /// </summary>
        private byte[] Decrypt(byte[] data, bool isCrypto, string password)
        {
            if (isCrypto)
            {
                return this._cryptograph.Decrypt(data, password);
            }
            else
            {
                return data;
            }
        }
        
        /// <summary>
        /// Picks the encoder from TextureData.type; JPG uses the stored quality, PNG is lossless.
        /// </summary>
        private byte[] GetTextureToBytes(Texture2D texture, TextureData testData)
        {
            byte[] data = null;
            switch (testData.type)
            {
                case eTextureType.Jpg:
                    data = texture.EncodeToJPG(testData.quality);
                    break;
                case eTextureType.Png:
                    data = texture.EncodeToPNG();
                    break;
            }
            return data;
        }

    }
}

/*
 * Stores one object of type T as JSON in a single file, encrypting it with a RijndaelAes instance
 * built in the constructor. LoadJson reads and decrypts the file, rewrites plain content in
 * encrypted form and deserializes. On any failure it falls back to a new T. SaveJson writes plain
 * JSON and SaveEncryptedJson writes encrypted JSON. Both go through the string overload of
 * SaveJsonImpl, which logs and swallows errors.
 */
using System;
using System.IO;
using Contracts;
using ApplicationCore.Authorization.Encryption;
using Newtonsoft.Json;
using Utilities.AppData;

namespace ApplicationCore.Authorization
{
   public class FileRepository<T> : IEncryptedJsonRepository<T> where T : class, new()
   {
      private readonly string m_filename;
      private readonly ILogger m_logger;
      private readonly RijndaelAes m_rijndaelAes;

      public FileRepository(string filename, ILogger logger)
      {
         m_filename = filename;
         m_logger = logger;

         byte[] salt = { 0, 0, 0, 0, 0, 0, 0, 0 };
         var password = "PASSWORD_PLACEHOLDER";

         m_rijndaelAes = new RijndaelAes(salt, password);
      }

      public T LoadJson(bool verbose)
      {
         // A missing file is not an error: callers get a fresh default T.
         if (File.Exists(m_filename))
         {
            try
            {
               var decryptedJson = File.ReadAllText(m_filename);
               var json = m_rijndaelAes.GetDecryptedContent(decryptedJson);
               // decryptedJson holds the raw file text. When decryption returns that text
               // unchanged and it is not blank, the file is rewritten encrypted before the object
               // is returned.
               if (!string.IsNullOrWhiteSpace(decryptedJson) && decryptedJson.Equals(json))
               {
                  // implicitly save in encrypted format
                  SaveJsonImpl(json, true, verbose);
               }

               var objectToLoad = JsonConvert.DeserializeObject<T>(json);
               if (objectToLoad == null)
               {
                  m_logger.Error("Error occurred deserializing Json file{0}, returned null.", FileNameForLog(verbose));
               }
               // When deserialization yields null, this is logged and replaced by a new T, so
               // callers never receive null from this path.
               return objectToLoad ?? new T();
            }
            catch (Exception e)
            {
               // Read, decryption and parse errors all end here, so a corrupt file also loads as a
               // new default T.
               m_logger.Error("Error occurred deserializing Json file{0}: {1}.", FileNameForLog(verbose), e.Message);
               return new T();
            }
         }
         return new T();
      }

      public void SaveJson(T objectToSave, bool verbose)
      {
         SaveJsonImpl(objectToSave, false, verbose);
      }

      private void SaveJsonImpl(T objectToSave, bool useEncryption, bool verbose)
      {
         SaveJsonImpl(JsonConvert.SerializeObject(objectToSave), useEncryption, verbose);
      }


      private void SaveJsonImpl(string json, bool useEncryption, bool verbose)
      {
         if (verbose)
         {
            m_logger.Trace("About to write Json file {0}", m_filename);
         }

         try
         {
            var fi = new FileInfo(m_filename);
            // Creates any missing parent directories first, so a first save into a new folder
            // succeeds.
            fi.Directory?.Create();
            if (useEncryption)
            {
               json = m_rijndaelAes.GetEncryptedContent(json);
            }

            // WriteAllText replaces the whole file. A plain save therefore overwrites earlier
            // encrypted content.
            File.WriteAllText(m_filename, json);
            if (verbose)
            {
               m_logger.Trace("Completed writing Json file {0}", m_filename);
            }
         }
         catch (Exception e)
         {
            // Write failures are only logged, and the caller gets no signal that the save failed.
            m_logger.Error("Error occurred writing Json file{0}: {1}", FileNameForLog(verbose), e.Message);
         }
      }

      public void SaveEncryptedJson(T objectToSave, bool verbose)
      {
         SaveJsonImpl(objectToSave, true, verbose);
      }

      private string FileNameForLog(bool verbose)
      {
         // The file name appears in error messages only in verbose mode. The leading space makes
         // it follow the word "file" in the format strings.
         return verbose ? $" {m_filename}" : "";
      }
   }
}

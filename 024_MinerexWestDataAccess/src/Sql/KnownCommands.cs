/*
 * Keeps a registry that maps generated Guids to SQL text and is reached through a static Instance,
 * which the static Get and Add helpers use. Adding text that is already stored returns its
 * existing pair rather than a new Guid. Each constructor call replaces the static instance, so the
 * collection built most recently serves the static helpers. If none has been built, Instance
 * creates an empty one on first read.
 */
using System;
using System.Collections.Generic;

namespace Minerex.West.DataAccess.Sql
{
    internal class KnownCommands : IKnownCommandCollection
    {
        private static IKnownCommandCollection instance;

        private readonly IDictionary<Guid, string> _commands;

        public KnownCommands()
            : this(new Dictionary<Guid, string>())
        {
        }

        public KnownCommands(IDictionary<Guid, string> preDefinesCommands)
        {
            // The dictionary is kept by reference, not copied, so commands added here also appear
            // in the caller's dictionary.
            _commands = preDefinesCommands;
            Instance = this;
        }

        internal static IKnownCommandCollection Instance
        {
            get { return instance ?? (instance = new KnownCommands()); }
            set { instance = value; }
        }

        public static string Get(Guid commandId)
        {
            return Instance.GetCommand(commandId);
        }

        public KeyValuePair<Guid, string> AddCommand(string sqlText)
        {
            KeyValuePair<Guid, string>? existingPair = getExistingPair(sqlText);

            return existingPair ?? addNewCommand(sqlText);
        }

        public string GetCommand(Guid commandId)
        {
            string command;
            if (_commands.TryGetValue(commandId, out command))
                return command;

            throw new KeyNotFoundException(commandId + " Not Found in Known Commands.");
        }

        internal static KeyValuePair<Guid, string> Add(string sqlText)
        {
            return Instance.AddCommand(sqlText);
        }

        private KeyValuePair<Guid, string> addNewCommand(string sqlText)
        {
            KeyValuePair<Guid, string> newPair = new KeyValuePair<Guid, string>(Guid.NewGuid(), sqlText);
            _commands.Add(newPair);
            return newPair;
        }

        private KeyValuePair<Guid, string>? getExistingPair(string sqlText)
        {
            // Linear scan with case-sensitive string equality, so lookup cost grows with the
            // number of stored commands.
            foreach (KeyValuePair<Guid, string> thePair in _commands)
            {
                if (thePair.Value.Equals(sqlText))
                    return thePair;
            }

            return null;
        }
    }
}
